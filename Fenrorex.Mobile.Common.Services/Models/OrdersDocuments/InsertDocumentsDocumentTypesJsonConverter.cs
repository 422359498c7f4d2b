/*
 * Binds the shared generic enum converter to InsertDocumentsDocumentTypes, giving the document
 * type property a named converter type.
 */
using Fenrorex.Mobile.Common.Json;

namespace Fenrorex.Mobile.Common.Services.Models.OrdersDocuments
{
    public class InsertDocumentsDocumentTypesJsonConverter : EnumJsonConverter<InsertDocumentsDocumentTypes>
    {
        public InsertDocumentsDocumentTypesJsonConverter()
        {
        }
    }
}

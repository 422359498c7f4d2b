/*
 * Document kinds for insertion: vat_invoice, or other for anything else.
 */
namespace Fenrorex.Mobile.Common.Services.Models.OrdersDocuments
{
    public enum InsertDocumentsDocumentTypes
    {
        vat_invoice,
        other
    }
}

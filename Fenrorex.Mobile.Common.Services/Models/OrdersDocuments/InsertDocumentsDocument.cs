/*
 * One document to attach to an order. It gives the order serial number, a name, the PDF content as
 * Base64 text and an optional document type. A list of these travels in InsertDocumentsParams.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Common.Services.Models.OrdersDocuments
{
    public class InsertDocumentsDocument : Observable
    {
        private int _orderSerialNumber;

        private string _name;

        private string _pdfBase64;

        private InsertDocumentsDocumentTypes? _type;

        public int orderSerialNumber
        {
            get { return _orderSerialNumber; }
            set { SetProperty(ref _orderSerialNumber, value); }
        }

        public string name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        public string pdfBase64
        {
            get { return _pdfBase64; }
            set { SetProperty(ref _pdfBase64, value); }
        }

        /// <summary>
        /// The type is handled by the enum converter subclass rather than the default enum
        /// handling. Because it is nullable, it can be left unset instead of falling back to the
        /// enum's zero value.
        /// </summary>
        [JsonConverter(typeof(InsertDocumentsDocumentTypesJsonConverter))]
        public InsertDocumentsDocumentTypes? type
        {
            get { return _type; }
            set { SetProperty(ref _type, value); }
        }
    }
}

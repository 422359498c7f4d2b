/*
 * Names one stock document to check by its id and type. The type enum is read and written through
 * GetStatusStockDocumentTypeJsonConverter, an empty EnumJsonConverter subclass declared after the
 * class.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner.Common;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetStatusStockDocument : Observable
    {
        private int _documentId;
        private GetStatusStockDocumentType _documentType;


        public int documentId
        {
            get => _documentId; set => SetProperty(ref _documentId, value);
        }

        [JsonConverter(typeof(GetStatusStockDocumentTypeJsonConverter))]
        public GetStatusStockDocumentType documentType
        {
            get => _documentType; set => SetProperty(ref _documentType, value);
        }
    }
    
    /// <summary>
    /// Adds nothing to EnumJsonConverter beyond fixing its enum type argument.
    /// </summary>
    public class GetStatusStockDocumentTypeJsonConverter : EnumJsonConverter<GetStatusStockDocumentType> { }
}

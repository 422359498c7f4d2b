/*
 * Status of one checked stock document, keyed by documentId so results can be matched to the
 * GetStatusStockDocument entries that were sent. The status enum passes through
 * GetStatusStockDocumentStatusesJsonConverter.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner.Common;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetStatusStockDocumentResult : Observable
    {
        private int _documentId;
        private GetStatusStockDocumentStatuses _documentStatus;


        public int documentId
        {
            get => _documentId; set => SetProperty(ref _documentId, value);
        }

        [JsonConverter(typeof(GetStatusStockDocumentStatusesJsonConverter))]
        public GetStatusStockDocumentStatuses documentStatus
        {
            get => _documentStatus; set => SetProperty(ref _documentStatus, value);
        }
    }
    /// <summary>
    /// Empty subclass; all conversion comes from EnumJsonConverter.
    /// </summary>
    public class GetStatusStockDocumentStatusesJsonConverter : EnumJsonConverter<GetStatusStockDocumentStatuses> { }
}

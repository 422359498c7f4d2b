/*
 * Pairs an optional purchase-document type with its number. The type is nullable and is read
 * through StockDocumentPurchaseDocumentTypesJsonConverter, and both properties store through the
 * Observable base's SetProperty.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common
{
    public class StockDocumentPurchaseDocument : Observable
    {
        private StockDocumentPurchaseDocumentTypes? _type;
        [JsonConverter(typeof(StockDocumentPurchaseDocumentTypesJsonConverter))]
        public StockDocumentPurchaseDocumentTypes? type { get => _type; set => SetProperty(ref _type, value); }
        private string _number;
        public string number { get => _number; set => SetProperty(ref _number, value); }
    }
}

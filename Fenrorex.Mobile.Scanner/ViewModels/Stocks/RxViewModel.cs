/*
 * Uses the shared stock-document behaviour unchanged and only sets rx as its document type.
 */
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments;

using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;

namespace Fenrorex.Mobile.Scanner.ViewModels.Stocks
{
    public class RxViewModel: StockDocumentsViewModel
    {
        public override StockDocumentTypes DocumentType => StockDocumentTypes.rx;
    }
}

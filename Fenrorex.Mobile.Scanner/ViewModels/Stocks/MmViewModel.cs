/*
 * Sets up documents of the mm type, where Config.StockId is sent as stockSourceId. Opened-document
 * queries filter by that source stock alone, and create and update requests carry WorkDocument's
 * stockId only when it is positive.
 */
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments;

using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;
using Fenrorex.Mobile.Scanner.Common;

namespace Fenrorex.Mobile.Scanner.ViewModels.Stocks
{
    public class MmViewModel : StockDocumentsViewModel
    {
        public override StockDocumentTypes DocumentType => StockDocumentTypes.mm;

        protected override GetOpenedDocumentsParams CreateGetOpenedDocumentsParams(int limit, int page)
        {
            GetOpenedDocumentsParams result = base.CreateGetOpenedDocumentsParams(limit, page);

            // Clearing stockId leaves the query filtered by source stock only.
            result.stockId = null;
            result.stockSourceId = Config.StockId;

            return result;
        }

        protected override CreateDocumentParams CreateCreateDocumentParams()
        {
            CreateDocumentParams result = base.CreateCreateDocumentParams();

            // A null, zero or negative stockId is sent as null.
            result.stockId = WorkDocument.stockId > 0 ? WorkDocument.stockId : null;
            result.stockSourceId = Config.StockId;

            return result;
        }

        protected override UpdateDocumentParams CreateUpdateDocumentParams()
        {
            UpdateDocumentParams result =  base.CreateUpdateDocumentParams();

            // If stockId is unset or not positive, the value set by the base class is kept.
            if (WorkDocument.stockId > 0)
                result.stockId = WorkDocument.stockId.Value;

            return result;
        }
    }
}

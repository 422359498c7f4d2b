/*
 * Builds the rw document's requests by starting from the base create and update parameters and
 * adding the work document's queue type to each, so the same setting goes out on a new document
 * and on later updates.
 */
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments;

using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;

namespace Fenrorex.Mobile.Scanner.ViewModels.Stocks
{
    /// <summary>
    /// Create and update also carry the queue type (FIFO/LIFO) chosen in the document settings.
    /// </summary>
    public class RwViewModel : StockDocumentsViewModel
    {
        public override StockDocumentTypes DocumentType => StockDocumentTypes.rw;

        protected override CreateDocumentParams CreateCreateDocumentParams()
        {
            CreateDocumentParams result = base.CreateCreateDocumentParams();

            // The update builder sets this same field, and the two must stay in step.
            result.queueType = WorkDocument.queueType;

            return result;
        }

        protected override UpdateDocumentParams CreateUpdateDocumentParams()
        {
            UpdateDocumentParams result = base.CreateUpdateDocumentParams();

            result.queueType = WorkDocument.queueType;

            return result;
        }
    }
}

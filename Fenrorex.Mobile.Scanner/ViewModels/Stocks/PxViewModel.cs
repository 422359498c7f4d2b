/*
 * Ties the px document type to the shared stock document flow; both request builders return the
 * base parameters as built, so px create and update requests carry only the fields the base class
 * fills.
 */
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments;

using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;

namespace Fenrorex.Mobile.Scanner.ViewModels.Stocks
{
    /// <summary>
    /// Uses the base create and update parameters without changes.
    /// </summary>
    public class PxViewModel : StockDocumentsViewModel
    {
        public override StockDocumentTypes DocumentType => StockDocumentTypes.px;

        protected override CreateDocumentParams CreateCreateDocumentParams()
        {
            return base.CreateCreateDocumentParams();
        }

        protected override UpdateDocumentParams CreateUpdateDocumentParams()
        {
            return base.CreateUpdateDocumentParams();
        }
    }
}

/*
 * Builds the pw document's create and update requests from the base parameters, then copies two
 * price fields from the work document onto each; both overrides copy the same pair, so a change to
 * one should be mirrored in the other.
 */
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments;

using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;

namespace Fenrorex.Mobile.Scanner.ViewModels.Stocks
{
    /// <summary>
    /// Adds price type and purchase price currency to both create and update requests.
    /// </summary>
    public class PwViewModel : StockDocumentsViewModel
    {
        public override StockDocumentTypes DocumentType => StockDocumentTypes.pw;

        protected override CreateDocumentParams CreateCreateDocumentParams()
        {
            CreateDocumentParams result = base.CreateCreateDocumentParams();

            // Copied as it stands, with no check that the work document has set it.
            result.priceType = WorkDocument.priceType;
            result.currencyForPurchasePrice = WorkDocument.currencyForPurchasePrice;

            return result;
        }

        protected override UpdateDocumentParams CreateUpdateDocumentParams()
        {
            UpdateDocumentParams result = base.CreateUpdateDocumentParams();

            result.priceType = WorkDocument.priceType;
            result.currencyForPurchasePrice = WorkDocument.currencyForPurchasePrice;

            return result;
        }
    }
}

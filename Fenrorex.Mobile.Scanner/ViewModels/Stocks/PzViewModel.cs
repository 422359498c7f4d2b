/*
 * Sets up documents of the pz type by adding supplier, purchase-document and delivery details from
 * WorkDocument to both the create and the update requests built by the base class. Both methods
 * copy the same fields under the same rules, so a change to one mapping needs the same change in
 * the other. WorkDocument.purchaseDocument is read without a null check, so it must be set before
 * either request is built.
 */
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments;

using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;

namespace Fenrorex.Mobile.Scanner.ViewModels.Stocks
{
    public class PzViewModel : StockDocumentsViewModel
    {
        public override StockDocumentTypes DocumentType => StockDocumentTypes.pz;

        protected override CreateDocumentParams CreateCreateDocumentParams()
        {
            CreateDocumentParams result = base.CreateCreateDocumentParams();

            // If no deliverer is set, 0 is sent instead of the stored value.
            result.delivererId = WorkDocument.IsSetDelivererId ? WorkDocument.delivererId : 0;
            result.stockDocumentNumber = WorkDocument.purchaseDocument.number;
            result.saleDocumentCreationDate = WorkDocument.saleDocumentCreationDate;
            // wnt is taken from the purchase document's type.
            result.wnt = WorkDocument.purchaseDocument.type;
            result.deliveryOnTheWayPlannedDeliveryDate = WorkDocument.IsSetDeliveryOnTheWayPlannedDeliveryDate ? WorkDocument.deliveryOnTheWayPlannedDeliveryDate : null;
            // A set planned delivery date sends the date with status on_the_way; otherwise the
            // date is null and the status is open.
            result.confirmed = WorkDocument.IsSetDeliveryOnTheWayPlannedDeliveryDate ? 
                StockDocumentStatuses.on_the_way : 
                StockDocumentStatuses.open;
            result.priceType = WorkDocument.priceType;
            result.currencyForPurchasePrice = WorkDocument.currencyForPurchasePrice;
            result.productsInPreorder = WorkDocument.productsInPreorder;

            return result;
        }

        protected override UpdateDocumentParams CreateUpdateDocumentParams()
        {
            UpdateDocumentParams result = base.CreateUpdateDocumentParams();

            // Same rules as for creation: 0 for an unset deliverer, and on_the_way only when the
            // planned delivery date is set.
            result.delivererId = WorkDocument.IsSetDelivererId ? WorkDocument.delivererId : 0;
            result.stockDocumentNumber = WorkDocument.purchaseDocument.number;
            result.saleDocumentCreationDate = WorkDocument.saleDocumentCreationDate;
            result.wnt = WorkDocument.purchaseDocument.type;
            result.deliveryOnTheWayPlannedDeliveryDate = WorkDocument.IsSetDeliveryOnTheWayPlannedDeliveryDate ? WorkDocument.deliveryOnTheWayPlannedDeliveryDate : null;
            result.confirmed = WorkDocument.IsSetDeliveryOnTheWayPlannedDeliveryDate ?
                StockDocumentStatuses.on_the_way :
                StockDocumentStatuses.open;
            result.priceType = WorkDocument.priceType;
            result.currencyForPurchasePrice = WorkDocument.currencyForPurchasePrice;
            result.productsInPreorder = WorkDocument.productsInPreorder;

            return result;
        }
    }
}

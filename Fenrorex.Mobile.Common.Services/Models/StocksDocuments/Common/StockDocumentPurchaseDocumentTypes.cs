/*
 * Four purchase document kinds, ranging from a national VAT invoice to imports from outside the
 * EU.
 */
namespace Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common
{
    public enum StockDocumentPurchaseDocumentTypes
    {
        national_VAT_invoice,
        other_purchase_document,
        invoice_without_VAT,
        imports_from_outside_the_EU
    }
}

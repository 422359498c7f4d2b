/*
 * Whether document prices are given as brutto or netto.
 */
namespace Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common
{
    public enum StockDocumentPriceType
    {
        brutto,
        netto
    }
}

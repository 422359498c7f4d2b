/*
 * Four ways of picking a currency rate for a stock document.
 */
namespace Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common
{
    public enum StockDocumentCurrencyRateTypes
    {
        custom,
        currentDay,
        customDay,
        previousDay
    }
}

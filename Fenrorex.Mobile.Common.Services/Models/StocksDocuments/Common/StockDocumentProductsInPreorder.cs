/*
 * Preorder flag written as y or n, with values 0 and 1.
 */
namespace Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common
{
    public enum StockDocumentProductsInPreorder
    {
        y,
        n
    }
}

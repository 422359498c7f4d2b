/*
 * Direction of a stock document: issuance or acceptance; Issuance is the zero default.
 */
namespace Fenrorex.Mobile.Scanner.ViewModels.Stocks
{
    public enum StockDocumentWay
    {
        Issuance,
        Acceptance
    }
}

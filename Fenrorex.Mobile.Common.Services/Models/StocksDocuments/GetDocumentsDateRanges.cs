/*
 * Which document date a GetDocuments range filters on.
 */
namespace Fenrorex.Mobile.Common.Services.Models.StocksDocuments
{
    public enum GetDocumentsDateRanges
    {
        open,
        modify,
        close,
        stockOperation
    }
}

/*
 * Statuses accepted when filtering GetDocuments: open, on_the_way or close.
 */
namespace Fenrorex.Mobile.Common.Services.Models.StocksDocuments
{
    public enum GetDocumentsRequestStatuses
    {
        open,
        on_the_way,
        close
    }
}

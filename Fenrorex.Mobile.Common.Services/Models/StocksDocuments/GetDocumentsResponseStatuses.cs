/*
 * Reply statuses. These add close_delivered and close_returned to the three request statuses.
 */
namespace Fenrorex.Mobile.Common.Services.Models.StocksDocuments
{
    public enum GetDocumentsResponseStatuses
    {
        open,
        on_the_way,
        close,
        close_delivered,
        close_returned
    }
}

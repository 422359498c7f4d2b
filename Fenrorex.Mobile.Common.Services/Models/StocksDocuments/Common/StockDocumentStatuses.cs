/*
 * Document statuses. Unlike the request statuses, this set includes all as a member.
 */
namespace Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common
{
    public enum StockDocumentStatuses
    {
        open,
        on_the_way,
        all,
        close
    }
}

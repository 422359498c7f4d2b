/*
 * Date fields for filtering opened documents: open or modify.
 */
namespace Fenrorex.Mobile.Common.Services.Models.StocksDocuments
{
    public enum GetOpenedDocumentsDateRanges
    {
        open,
        modify
    }
}

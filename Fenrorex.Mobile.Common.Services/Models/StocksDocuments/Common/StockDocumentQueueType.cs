/*
 * Stock queue order fifo or lifo, numbered 0 and 1.
 */
namespace Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common
{
    public enum StockDocumentQueueType
    {
        fifo,
        lifo
    }
}

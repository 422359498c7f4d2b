/*
 * Marks whether a line on a document is an existing or a temporary product.
 */
namespace Fenrorex.Mobile.Common.Services.Models.StocksDocuments
{
    public enum GetProductsFromDocumentTypeOnDocument
    {
        existingProduct,
        temporaryProduct
    }
}

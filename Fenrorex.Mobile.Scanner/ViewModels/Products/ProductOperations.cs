/*
 * Product lookup results: not found, API error, or products found.
 */
namespace Fenrorex.Mobile.Scanner.ViewModels.Products
{
    public enum ProductOperations
    {
        ProductNotFound,
        ProductApiError,
        ProductsFound
    }
}

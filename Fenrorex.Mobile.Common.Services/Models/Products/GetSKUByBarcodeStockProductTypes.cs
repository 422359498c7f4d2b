/*
 * Seven stock product kinds, each prefixed product_, numbered 0 to 6 in the order declared.
 */
namespace Fenrorex.Mobile.Common.Services.Models.Products
{
    public enum GetSKUByBarcodeStockProductTypes
    {
        product_item,
        product_free,
        product_packaging,
        product_bundle,
        product_collection,
        product_service,
        product_virtual
    }
}

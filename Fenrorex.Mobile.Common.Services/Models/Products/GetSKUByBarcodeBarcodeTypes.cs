/*
 * Barcode kinds Code39 and ean13. Their member names differ in letter case.
 */
namespace Fenrorex.Mobile.Common.Services.Models.Products
{

    public enum GetSKUByBarcodeBarcodeTypes
    {
        Code39,
        ean13
    }
}

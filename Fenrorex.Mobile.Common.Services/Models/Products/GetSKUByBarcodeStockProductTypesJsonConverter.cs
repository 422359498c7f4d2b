/*
 * Binds the generic enum converter to GetSKUByBarcodeStockProductTypes, giving it a named
 * converter type.
 */
using Fenrorex.Mobile.Common.Json;

namespace Fenrorex.Mobile.Common.Services.Models.Products
{
    public class GetSKUByBarcodeStockProductTypesJsonConverter : EnumJsonConverter<GetSKUByBarcodeStockProductTypes>
    {
        public GetSKUByBarcodeStockProductTypesJsonConverter()
        {
        }
    }
}

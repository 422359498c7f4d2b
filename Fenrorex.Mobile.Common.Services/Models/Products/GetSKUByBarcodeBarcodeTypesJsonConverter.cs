/*
 * Binds the generic enum converter to GetSKUByBarcodeBarcodeTypes for the barcodeType property.
 */
using Fenrorex.Mobile.Common.Json;

namespace Fenrorex.Mobile.Common.Services.Models.Products
{
    public class GetSKUByBarcodeBarcodeTypesJsonConverter : EnumJsonConverter<GetSKUByBarcodeBarcodeTypes>
    {
        public GetSKUByBarcodeBarcodeTypesJsonConverter()
        {
        }
    }
}

/*
 * A barcode value paired with its barcode type. The type is handled by an enum converter subclass,
 * and the value is always read back in lower case.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Common.Services.Models.Products
{
    public class GetSKUByBarcodeBarcodeType : Observable
    {
        private GetSKUByBarcodeBarcodeTypes _barcodeType;

        private string _value;

        [JsonConverter(typeof(GetSKUByBarcodeBarcodeTypesJsonConverter))]
        public GetSKUByBarcodeBarcodeTypes barcodeType
        {
            get { return _barcodeType; }
            set { SetProperty(ref _barcodeType, value); }
        }

        public string value
        {
            // The getter lower-cases using the current culture while the field keeps the original
            // text. For example, "ABC-12x" is stored as is but reads and serializes as "abc-12x".
            // A null value stays null through ?.
            get { return _value?.ToLower(); }
            set { SetProperty(ref _value, value); }
        }
    }
}

/*
 * Prices of a product for one shop: retail and wholesale amounts as decimals plus a currency id.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Common.Services.Models.Products
{
    public class GetSKUByBarcodeProductPrices : Observable
    {
        private int _shopId;

        private decimal _productRetailPrice;

        private decimal _productWholesalePrice;

        private string _currencyId;

        public int shopId
        {
            get { return _shopId; }
            set { SetProperty(ref _shopId, value); }
        }

        /// <summary>
        /// Both price amounts are read and written through DecimalJsonConverter rather than the
        /// default number handling, while currencyId stays a plain string beside them.
        /// </summary>
        [JsonConverter(typeof(DecimalJsonConverter))]
        public decimal productRetailPrice
        {
            get { return _productRetailPrice; }
            set { SetProperty(ref _productRetailPrice, value); }
        }

        [JsonConverter(typeof(DecimalJsonConverter))]
        public decimal productWholesalePrice
        {
            get { return _productWholesalePrice; }
            set { SetProperty(ref _productWholesalePrice, value); }
        }

        public string currencyId
        {
            get { return _currencyId; }
            set { SetProperty(ref _currencyId, value); }
        }
    }
}

/*
 * Icon metadata for a product. It holds a flag for whether an icon exists, a large icon URL with
 * its width, height and size, a small icon URL and a hash. Two members use custom converters, and
 * the rest use default handling.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Common.Services.Models.Products
{
    public class GetSKUByBarcodeStockProductIcon : Observable
    {
        /// <summary>
        /// Members the response leaves out keep their defaults: null URLs and hash, 0 for width and
        /// height, and 0 for size.
        /// </summary>
        private bool _productIconExists;

        private string _productIconLargeUrl;

        private int _productIconLargeWidth;

        private int _productIconLargeHeight;

        private decimal _productIconLargeSize;

        private string _productIconSmallUrl;

        private string _productIconHash;

        /// <summary>
        /// productIconExists goes through BoolJsonConverter instead of the default boolean
        /// handling.
        /// </summary>
        [JsonConverter(typeof(BoolJsonConverter))]
        public bool productIconExists
        {
            get { return _productIconExists; }
            set { SetProperty(ref _productIconExists, value); }
        }

        public string productIconLargeUrl
        {
            get { return _productIconLargeUrl; }
            set { SetProperty(ref _productIconLargeUrl, value); }
        }

        public int productIconLargeWidth
        {
            get { return _productIconLargeWidth; }
            set { SetProperty(ref _productIconLargeWidth, value); }
        }

        public int productIconLargeHeight
        {
            get { return _productIconLargeHeight; }
            set { SetProperty(ref _productIconLargeHeight, value); }
        }

        /// <summary>
        /// The large icon size uses DecimalJsonConverter, while width and height are plain ints
        /// with default handling.
        /// </summary>
        [JsonConverter(typeof(DecimalJsonConverter))]
        public decimal productIconLargeSize
        {
            get { return _productIconLargeSize; }
            set { SetProperty(ref _productIconLargeSize, value); }
        }

        public string productIconSmallUrl
        {
            get { return _productIconSmallUrl; }
            set { SetProperty(ref _productIconSmallUrl, value); }
        }

        public string productIconHash
        {
            get { return _productIconHash; }
            set { SetProperty(ref _productIconHash, value); }
        }
    }
}

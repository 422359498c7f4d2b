/*
 * A catalogue product as returned in GetAllProductsResult.products: ids, names, prices, barcodes,
 * descriptions and stock locations, each an Observable property set through SetProperty. The three
 * code properties store the raw text but hand it out lower-cased, so reads and any serialisation
 * see lower case while the stored field keeps its casing. Every list property starts as an empty
 * list and has a Newtonsoft.Json converter attached, so list handling runs through those
 * converters rather than Newtonsoft's default.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models.Products;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetAllProduct : Observable
    {
        #region id

        private int _id;
        public int id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        #endregion
        #region sizeId
        
        /// <summary>
        /// A string here, matching the string size_id that GetOrderProduct joins into CodeFenrorex.
        /// </summary>
        private string _sizeId;
        public string sizeId
        {
            get => _sizeId;
            set => SetProperty(ref _sizeId, value);
        }

        #endregion
        #region sizeName
        
        private string _sizeName;
        public string sizeName
        {
            get => _sizeName;
            set => SetProperty(ref _sizeName, value);
        }

        #endregion
        #region code_producer
        
        /// <summary>
        /// Stored as received; only the getter lower-cases, so "AB12X" set here reads back as
        /// "ab12x".
        /// </summary>
        private string _code_producer;
        public string code_producer
        {
            // Returns null if the field was never set or came back null;
            // the same holds for the other two codes.
            get => _code_producer?.ToLower();
            set => SetProperty(ref _code_producer, value);
        }

        #endregion
        #region code_fenrorex
        
        private string _code_fenrorex;
        public string code_fenrorex
        {
            // Always lower-case, so it compares equal to CodeFenrorex on GetOrderProduct, which is
            // also lower-cased.
            get => _code_fenrorex?.ToLower();
            set => SetProperty(ref _code_fenrorex, value);
        }

        #endregion
        #region code_extern
        
        private string _code_extern;
        public string code_extern
        {
            // ToLower() with no argument uses the current culture's casing rules.
            get => _code_extern?.ToLower();
            set => SetProperty(ref _code_extern, value);
        }

        #endregion
        #region name
        
        private string _name;
        public string name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        #endregion
        #region sellByRetail
        
        /// <summary>
        /// Both prices are decimal, not double, so amounts keep exact decimal digits; unset they
        /// are 0.
        /// </summary>
        private decimal _sellByRetail;
        public decimal sellByRetail
        {
            get => _sellByRetail;
            set => SetProperty(ref _sellByRetail, value);
        }

        #endregion
        #region sellByWholesale
        
        private decimal _sellByWholesale;
        public decimal sellByWholesale
        {
            get => _sellByWholesale;
            set => SetProperty(ref _sellByWholesale, value);
        }

        #endregion
        #region inWrapper
        
        /// <summary>
        /// Plain int, 0 when the JSON omits it.
        /// </summary>
        private int _inWrapper;
        public int inWrapper
        {
            get => _inWrapper;
            set => SetProperty(ref _inWrapper, value);
        }

        #endregion
        #region codeProducerBarcodes

        /// <summary>
        /// Starting as an empty list means a new instance, or one whose JSON has no
        /// codeProducerBarcodes key, yields an empty list instead of null; when the key is present,
        /// ListNullableJsonConverter produces the value.
        /// </summary>
        private List<GetSKUByBarcodeBarcodeType> _codeProducerBarcodes = new List<GetSKUByBarcodeBarcodeType>();
        [JsonConverter(typeof(ListNullableJsonConverter<GetSKUByBarcodeBarcodeType>))]
        public List<GetSKUByBarcodeBarcodeType> codeProducerBarcodes
        {
            get => _codeProducerBarcodes;
            set => SetProperty(ref _codeProducerBarcodes, value);
        }
        
        #endregion
        #region codeExternalBarcodes
        
        private List<GetSKUByBarcodeBarcodeType> _codeExternalBarcodes = new List<GetSKUByBarcodeBarcodeType>();
        /// <summary>
        /// The blank line below does not detach this attribute; it still applies to
        /// codeExternalBarcodes.
        /// </summary>
        [JsonConverter(typeof(ListNullableJsonConverter<GetSKUByBarcodeBarcodeType>))]

        public List<GetSKUByBarcodeBarcodeType> codeExternalBarcodes
        {
            get => _codeExternalBarcodes;
            set => SetProperty(ref _codeExternalBarcodes, value);
        }

        #endregion
        #region codeFenrorexBarcodes
        
        private List<GetSKUByBarcodeBarcodeType> _codeFenrorexBarcodes = new List<GetSKUByBarcodeBarcodeType>();
        [JsonConverter(typeof(ListNullableJsonConverter<GetSKUByBarcodeBarcodeType>))]

        public List<GetSKUByBarcodeBarcodeType> codeFenrorexBarcodes
        {
            get => _codeFenrorexBarcodes;
            set => SetProperty(ref _codeFenrorexBarcodes, value);
        }

        #endregion
        #region iconPath

        /// <summary>
        /// A plain string with no converter, null when absent.
        /// </summary>
        private string _iconPath;
        public string iconPath
        {
            get => _iconPath;
            set => SetProperty(ref _iconPath, value);
        }

        #endregion
        #region productDescriptionsLangData

        /// <summary>
        /// Unlike the other lists here, this one goes through DictionaryToListJsonConverter with a
        /// string key type, so its JSON form is set by that converter rather than by the
        /// ListNullableJsonConverter used elsewhere.
        /// </summary>
        private List<GetSKUByBarcodeProductDescriptionsLangData> _productDescriptionsLangData = new List<GetSKUByBarcodeProductDescriptionsLangData>();
        [JsonConverter(typeof(DictionaryToListJsonConverter<string, GetSKUByBarcodeProductDescriptionsLangData>))]
        public List<GetSKUByBarcodeProductDescriptionsLangData> productDescriptionsLangData
        {
            get => _productDescriptionsLangData;
            set => SetProperty(ref _productDescriptionsLangData, value);
        }

        #endregion
        #region stockLocations

        /// <summary>
        /// Empty by default like the barcode lists, and handled by the same
        /// ListNullableJsonConverter.
        /// </summary>
        private List<GetSKUByBarcodeStockLocations> _stockLocations = new List<GetSKUByBarcodeStockLocations>();
        [JsonConverter(typeof(ListNullableJsonConverter<GetSKUByBarcodeStockLocations>))]
        public List<GetSKUByBarcodeStockLocations> stockLocations
        {
            get => _stockLocations;
            set => SetProperty(ref _stockLocations, value);
        }

        #endregion
    }
}

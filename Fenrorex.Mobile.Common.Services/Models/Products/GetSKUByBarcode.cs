/*
 * Models the request and response for looking up product SKUs by barcode or other product index.
 * GetSKUByBarcodeRequest wraps GetSKUByBarcodeParams, which holds the indices to search and the
 * searchOnlyInCodeFenrorex flag. The response holds GetSKUByBarcodeResults entries, each pairing a
 * foundByIndex string with a list of GetSKUByBarcodeProductSku. Each SKU nests stock quantities,
 * stock locations with additional locations, prices, language descriptions and three barcode
 * lists. All properties store through SetProperty from their base class.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Fenrorex.Mobile.Common.Services.Models.Products
{
    public class GetSKUByBarcodeRequest : BaseRequest
    {
        private GetSKUByBarcodeParams _params;
        public GetSKUByBarcodeParams @params { get => _params; set => SetProperty(ref _params, value); }
    }

    public class GetSKUByBarcodeParams : Observable
    {
        private bool _searchOnlyInCodeFenrorex;
        public bool searchOnlyInCodeFenrorex { get => _searchOnlyInCodeFenrorex; set => SetProperty(ref _searchOnlyInCodeFenrorex, value); }
        /// <summary>
        /// This list has no initializer, so productIndices stays null until the caller assigns a
        /// list.
        /// </summary>
        private List<string> _productIndices;
        public List<string> productIndices { get => _productIndices; set => SetProperty(ref _productIndices, value); }
    }

    public class GetSKUByBarcodeResponse : BaseResponse
    {
        /// <summary>
        /// Unlike the lists on each SKU, results has no initializer and stays null if nothing
        /// assigns it.
        /// </summary>
        private List<GetSKUByBarcodeResults> _results;
        [JsonConverter(typeof(ListNullableJsonConverter<GetSKUByBarcodeResults>))]
        public List<GetSKUByBarcodeResults> results { get => _results; set => SetProperty(ref _results, value); }

    }

    public class GetSKUByBarcodeResults : Observable
    {
        private string _foundByIndex;
        public string foundByIndex { get => _foundByIndex; set => SetProperty(ref _foundByIndex, value); }
        /// <summary>
        /// This list also has no initializer; only the lists inside GetSKUByBarcodeProductSku start
        /// out empty.
        /// </summary>
        private List<GetSKUByBarcodeProductSku> _productSkuList;
        [JsonConverter(typeof(ListNullableJsonConverter<GetSKUByBarcodeProductSku>))]
        public List<GetSKUByBarcodeProductSku> productSkuList { get => _productSkuList; set => SetProperty(ref _productSkuList, value); }

    }

    public class GetSKUByBarcodeProductSku : Observable
    {
        private int _productId;
        public int productId { get => _productId; set => SetProperty(ref _productId, value); }
        private string _productName;
        public string productName { get => _productName; set => SetProperty(ref _productName, value); }

        private string _sizeId;
        public string sizeId { get => _sizeId; set => SetProperty(ref _sizeId, value); }

        private string _sizeName;
        public string sizeName { get => _sizeName; set => SetProperty(ref _sizeName, value); }

        private string _codeFenrorex;
        public string codeFenrorex { get => _codeFenrorex; set => SetProperty(ref _codeFenrorex, value); }

        private string _codeExternal;
        public string codeExternal { get => _codeExternal; set => SetProperty(ref _codeExternal, value); }

        private string _codeProducer;
        public string codeProducer { get => _codeProducer; set => SetProperty(ref _codeProducer, value); }

        /// <summary>
        /// weight and the two sell prices below are plain decimals with no converter, so they read
        /// 0 when absent; only productVat goes through DecimalJsonConverter.
        /// </summary>
        private decimal _weight;
        public decimal weight { get => _weight; set => SetProperty(ref _weight, value); }

        private List<GetSKUByBarcodeQuantities> _quantities = new List<GetSKUByBarcodeQuantities>();
        [JsonConverter(typeof(ListNullableJsonConverter<GetSKUByBarcodeQuantities>))]
        public List<GetSKUByBarcodeQuantities> quantities { get => _quantities; set => SetProperty(ref _quantities, value); }

        private List<GetSKUByBarcodeStockLocations> _stockLocations = new List<GetSKUByBarcodeStockLocations>();
        [JsonConverter(typeof(ListNullableJsonConverter<GetSKUByBarcodeStockLocations>))]
        public List<GetSKUByBarcodeStockLocations> stockLocations { get => _stockLocations; set => SetProperty(ref _stockLocations, value); }

        private decimal _sellByWholesale;
        public decimal sellByWholesale { get => _sellByWholesale; set => SetProperty(ref _sellByWholesale, value); }

        private decimal _sellByRetail;
        public decimal sellByRetail { get => _sellByRetail; set => SetProperty(ref _sellByRetail, value); }

        private int _inWrapper;
        public int inWrapper { get => _inWrapper; set => SetProperty(ref _inWrapper, value); }

        private string _producerName;
        public string producerName { get => _producerName; set => SetProperty(ref _producerName, value); }

        /// <summary>
        /// This field has no initializer, so productIcon is null when the payload omits it.
        /// </summary>
        private GetSKUByBarcodeStockProductIcon _productIcon;
        public GetSKUByBarcodeStockProductIcon productIcon { get => _productIcon; set => SetProperty(ref _productIcon, value); }

        private decimal _productVat;
        [JsonConverter(typeof(DecimalJsonConverter))]
        public decimal productVat { get => _productVat; set => SetProperty(ref _productVat, value); }

        private bool _productVatFree;
        /// <summary>
        /// productVatFree is read through BoolJsonConverter rather than default bool handling.
        /// </summary>
        [JsonConverter(typeof(BoolJsonConverter))]
        public bool productVatFree { get => _productVatFree; set => SetProperty(ref _productVatFree, value); }

        private string _delivererName;
        public string delivererName { get => _delivererName; set => SetProperty(ref _delivererName, value); }

        private string _productNote;
        public string productNote { get => _productNote; set => SetProperty(ref _productNote, value); }

        private GetSKUByBarcodeStockProductTypes _productType;
        /// <summary>
        /// productType goes through its own converter,
        /// GetSKUByBarcodeStockProductTypesJsonConverter, not the shared enum converters used for
        /// stock documents.
        /// </summary>
        [JsonConverter(typeof(GetSKUByBarcodeStockProductTypesJsonConverter))]
        public GetSKUByBarcodeStockProductTypes productType { get => _productType; set => SetProperty(ref _productType, value); }

        /// <summary>
        /// The backing fields of this list and the next four are declared after their properties.
        /// Field initializers still run before any constructor body, so each list starts out empty.
        /// </summary>
        [JsonConverter(typeof(ListNullableJsonConverter<GetSKUByBarcodeProductPrices>))]
        public List<GetSKUByBarcodeProductPrices> productPrices { get => _productPrices; set => SetProperty(ref _productPrices, value); }

        private List<GetSKUByBarcodeProductPrices> _productPrices = new List<GetSKUByBarcodeProductPrices>();

        [JsonConverter(typeof(ListNullableJsonConverter<GetSKUByBarcodeProductDescriptionsLangData>))]
        public List<GetSKUByBarcodeProductDescriptionsLangData> productDescriptionsLangData { get => _productDescriptionsLangData; set => SetProperty(ref _productDescriptionsLangData, value); }

        private List<GetSKUByBarcodeProductDescriptionsLangData> _productDescriptionsLangData = new List<GetSKUByBarcodeProductDescriptionsLangData>();

        /// <summary>
        /// These three barcode lists share GetSKUByBarcodeBarcodeType, one each for the producer,
        /// external and Fenrorex codes, which are also held above as single strings.
        /// </summary>
        [JsonConverter(typeof(ListNullableJsonConverter<GetSKUByBarcodeBarcodeType>))]
        public List<GetSKUByBarcodeBarcodeType> codeProducerBarcodes { get => _codeProducerBarcodes; set => SetProperty(ref _codeProducerBarcodes, value); }

        private List<GetSKUByBarcodeBarcodeType> _codeProducerBarcodes = new List<GetSKUByBarcodeBarcodeType>();

        [JsonConverter(typeof(ListNullableJsonConverter<GetSKUByBarcodeBarcodeType>))]
        public List<GetSKUByBarcodeBarcodeType> codeExternalBarcodes { get => _codeExternalBarcodes; set => SetProperty(ref _codeExternalBarcodes, value); }

        private List<GetSKUByBarcodeBarcodeType> _codeExternalBarcodes = new List<GetSKUByBarcodeBarcodeType>();

        [JsonConverter(typeof(ListNullableJsonConverter<GetSKUByBarcodeBarcodeType>))]
        public List<GetSKUByBarcodeBarcodeType> codeFenrorexBarcodes { get => _codeFenrorexBarcodes; set => SetProperty(ref _codeFenrorexBarcodes, value); }

        private List<GetSKUByBarcodeBarcodeType> _codeFenrorexBarcodes = new List<GetSKUByBarcodeBarcodeType>();
    }

    public class GetSKUByBarcodeQuantities : Observable
    {
        private int _stockId;
        public int stockId { get => _stockId; set => SetProperty(ref _stockId, value); }
        private decimal? _quantity;
        /// <summary>
        /// The getter turns a stored null into 0, so readers and the serializer see 0 while the
        /// field itself stays null. For example, a JSON quantity of null stores null and quantity
        /// then reads 0; setting 0 afterwards changes the field from null to 0.
        /// </summary>
        public decimal? quantity { get => _quantity ?? 0; set => SetProperty(ref _quantity, value); }
        private decimal? _disposition;
        /// <summary>
        /// disposition follows the same null-to-0 rule as quantity.
        /// </summary>
        public decimal? disposition { get => _disposition ?? 0; set => SetProperty(ref _disposition, value); }

    }

    public class GetSKUByBarcodeStockLocations : Observable
    {
        private int _stockId;
        public int stockId { get => _stockId; set => SetProperty(ref _stockId, value); }

        private int? _stockLocationId;
        /// <summary>
        /// stockLocationId is nullable, unlike stockId, so an entry can name a stock without a
        /// location id.
        /// </summary>
        public int? stockLocationId { get => _stockLocationId; set => SetProperty(ref _stockLocationId, value); }

        private string _stockLocationTextId;
        public string stockLocationTextId { get => _stockLocationTextId; set => SetProperty(ref _stockLocationTextId, value); }

        private string _stockLocationCode;
        public string stockLocationCode { get => _stockLocationCode; set => SetProperty(ref _stockLocationCode, value); }

        /// <summary>
        /// Unlike the other list properties, this one has no converter attribute, so default
        /// Newtonsoft list handling applies; it starts as an empty list.
        /// </summary>
        private List<GetSKUByBarcodeStockLocationsAdditional> _stockAdditionalLocations = new List<GetSKUByBarcodeStockLocationsAdditional>();
        public List<GetSKUByBarcodeStockLocationsAdditional> stockAdditionalLocations { get => _stockAdditionalLocations; set => SetProperty(ref _stockAdditionalLocations, value); }
    }

    public class GetSKUByBarcodeStockLocationsAdditional : Observable
    {
        private int _stockAdditionalLocationId;
        public int stockAdditionalLocationId { get => _stockAdditionalLocationId; set => SetProperty(ref _stockAdditionalLocationId, value); }

        private string _stockAdditionalLocationTextId;
        public string stockAdditionalLocationTextId { get => _stockAdditionalLocationTextId; set => SetProperty(ref _stockAdditionalLocationTextId, value); }

        private string _stockAdditionalLocationCode;
        public string stockAdditionalLocationCode { get => _stockAdditionalLocationCode; set => SetProperty(ref _stockAdditionalLocationCode, value); }
    }
}

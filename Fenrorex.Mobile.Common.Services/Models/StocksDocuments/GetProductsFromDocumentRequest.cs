/*
 * Models for reading the product lines of one stock document. GetProductsFromDocumentRequest wraps
 * GetProductsFromDocumentParams, which names the document by type and id on top of PageParamsOld
 * paging. GetProductsFromDocumentResponse returns a page of GetProductsFromDocumentProducts. Each
 * line derives its IProductCodeFenrorex code from product and size, and product itself depends on
 * typeOnDocument, so a line's code changes when its type changes.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models.Products;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Fenrorex.Mobile.Common.Services.Models.StocksDocuments
{
    public class GetProductsFromDocumentRequest : BaseRequestOld
    {
        /// <summary>
        /// The @ lets the C# keyword params serve as the property name, so the JSON field is named
        /// params.
        /// </summary>
        private GetProductsFromDocumentParams _params;
        public GetProductsFromDocumentParams @params { get => _params; set => SetProperty(ref _params, value); }
    }

    public class GetProductsFromDocumentParams : PageParamsOld
    {
        private StockDocumentTypes? _type;
        [JsonConverter(typeof(StockDocumentTypesJsonConverter))]
        public StockDocumentTypes? type { get => _type; set => SetProperty(ref _type, value); }

        private int? _id;
        public int? id { get => _id; set => SetProperty(ref _id, value); }
    }


    public class GetProductsFromDocumentResponse : PageResponseOld
    {
        private List<GetProductsFromDocumentProducts> _products;
        public List<GetProductsFromDocumentProducts> products { get => _products; set => SetProperty(ref _products, value); }
    }

    /// <summary>
    /// One product line of a stock document. It also exposes the product code used by
    /// IProductCodeFenrorex.
    /// </summary>
    public class GetProductsFromDocumentProducts : Observable, IProductCodeFenrorex
    {
        /// <summary>
        /// The setter stores the value as given; the getter negates it when typeOnDocument is
        /// temporaryProduct, so a stored 42 reads as -42. This keeps a temporary and a regular
        /// product with the same number on different codes. The sign is applied only on read, so
        /// writing a value read from a temporary line back into a temporary line stores it already
        /// negated.
        /// </summary>
        private int _product;
        public int product { get => _typeOnDocument != GetProductsFromDocumentTypeOnDocument.temporaryProduct ? _product : -_product; set => SetProperty(ref _product, value); }

        private String _size;
        public String size { get => _size; set => SetProperty(ref _size, value); }

        private String _name;
        public String name { get => _name; set => SetProperty(ref _name, value); }

        private String _sizeName;
        public String sizeName { get => _sizeName; set => SetProperty(ref _sizeName, value); }


        /// <summary>
        /// Built from the signed product and the size, then lowercased. Product 42 with size "XL"
        /// gives "42-xl", a temporary product gives "-42-xl", and a null size gives "42-".
        /// </summary>
        public String CodeFenrorex => $"{product}-{size}".ToLower();
        /// <summary>
        /// Removes every "-uniw" from the lowercased code, so product 42 with size "UNIW" gives
        /// "42"; other sizes pass through unchanged.
        /// </summary>
        public String CodeFenrorexWithoutUniv => CodeFenrorex.Replace("-uniw","");
       
        private Decimal _quantity;
        /// <summary>
        /// Only quantity goes through DecimalJsonConverter; the price and VAT decimals use default
        /// serialization.
        /// </summary>
        [JsonConverter(typeof(DecimalJsonConverter))]
        public Decimal quantity { get => _quantity; set => SetProperty(ref _quantity, value); }

        private Decimal? _productPurchasePriceGross;
        public Decimal? productPurchasePriceGross { get => _productPurchasePriceGross; set => SetProperty(ref _productPurchasePriceGross, value); }

        private Decimal? _productPurchasePriceNet;
        public Decimal? productPurchasePriceNet { get => _productPurchasePriceNet; set => SetProperty(ref _productPurchasePriceNet, value); }

        private Decimal? _productVat;
        public Decimal? productVat { get => _productVat; set => SetProperty(ref _productVat, value); }

        private String _currencyId;
        public String currencyId { get => _currencyId; set => SetProperty(ref _currencyId, value); }

        private String _sizeCodeExternal;
        public String sizeCodeExternal { get => _sizeCodeExternal; set => SetProperty(ref _sizeCodeExternal, value); }

        private String _sizeCodeProducer;
        public String sizeCodeProducer { get => _sizeCodeProducer; set => SetProperty(ref _sizeCodeProducer, value); }

        /// <summary>
        /// The product getter reads this field, so changing it changes what product, CodeFenrorex
        /// and CodeFenrorexWithoutUniv return, even though only typeOnDocument's own setter runs.
        /// </summary>
        private GetProductsFromDocumentTypeOnDocument _typeOnDocument;
        [JsonConverter(typeof(GetProductsFromDocumentTypeOnDocumentJsonConverter))]
        public GetProductsFromDocumentTypeOnDocument typeOnDocument { get => _typeOnDocument; set => SetProperty(ref _typeOnDocument, value); }
 
        private int? _locationId;
        public int? locationId { get => _locationId; set => SetProperty(ref _locationId, value); }

        private String _locationCode;
        public String locationCode { get => _locationCode; set => SetProperty(ref _locationCode, value); }

        private String _locationPath;
        public String locationPath { get => _locationPath; set => SetProperty(ref _locationPath, value); }
    }

    /// <summary>
    /// Adds nothing to EnumJsonConverter; it names the closed converter type used by
    /// typeOnDocument's attribute.
    /// </summary>
    public class GetProductsFromDocumentTypeOnDocumentJsonConverter : EnumJsonConverter<GetProductsFromDocumentTypeOnDocument>
    {
    }
}

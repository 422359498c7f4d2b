/*
 * Request that writes product lines into one stock document. SetProductsInDocumentParams names the
 * document by type and id and carries the list of SetProductsInDocumentProducts. It is wrapped
 * under params in a BaseRequestOld, and the response adds nothing to BaseResponse.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Fenrorex.Mobile.Common.Services.Models.StocksDocuments
{
    public class SetProductsInDocumentRequest : BaseRequestOld
    {
        private SetProductsInDocumentParams _params;
        public SetProductsInDocumentParams @params { get => _params; set => SetProperty(ref _params, value); }
    }


    public class SetProductsInDocumentParams : Observable
    {
        /// <summary>
        /// Holds the list instance, so adding or removing items does not go through the setter.
        /// </summary>
        private List<SetProductsInDocumentProducts> _products;
        public List<SetProductsInDocumentProducts> products { get => _products; set => SetProperty(ref _products, value); }

        private StockDocumentTypes _type;
        [JsonConverter(typeof(StockDocumentTypesJsonConverter))]
        public StockDocumentTypes type { get => _type; set => SetProperty(ref _type, value); }

        private int _id;
        public int id { get => _id; set => SetProperty(ref _id, value); }
    }


    public class SetProductsInDocumentProducts : Observable
    {
        /// <summary>
        /// A plain value with no sign handling, unlike the product getter of
        /// GetProductsFromDocumentProducts, which negates temporary products.
        /// </summary>
        private int _product;
        public int product { get => _product; set => SetProperty(ref _product, value); }

        private string _size;
        public string size { get => _size; set => SetProperty(ref _size, value); }

        /// <summary>
        /// Unlike quantity on the read-side line, this one has no DecimalJsonConverter attribute
        /// and uses default decimal serialization.
        /// </summary>
        private decimal _quantity;
        public decimal quantity { get => _quantity; set => SetProperty(ref _quantity, value); }

        private decimal? _productPurchasePrice;
        public decimal? productPurchasePrice { get => _productPurchasePrice; set => SetProperty(ref _productPurchasePrice, value); }

        /// <summary>
        /// A location can be given by locationId, locationCode or locationTextId. All three are
        /// optional, and nothing here checks that they agree.
        /// </summary>
        private int? _locationId;
        public int? locationId { get => _locationId; set => SetProperty(ref _locationId, value); }

        private string _locationCode;
        public string locationCode { get => _locationCode; set => SetProperty(ref _locationCode, value); }

        private string _locationTextId;
        public string locationTextId { get => _locationTextId; set => SetProperty(ref _locationTextId, value); }
    }


    public class SetProductsInDocumentResponse : BaseResponse
    {
    }
}

/*
 * One page of the all-products listing: the page numbers and the GetAllProduct items on it.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetAllProductsResult : Observable
    {
        #region page

        /// <summary>
        /// page and page_all are nullable, so a reply that omits them gives null, not 0.
        /// </summary>
        private int? _page;
        public int? page
        {
            get => _page;
            set => SetProperty(ref _page, value);
        }

        #endregion
        #region page_all

        private int? _page_all;
        public int? page_all
        {
            get => _page_all;
            set => SetProperty(ref _page_all, value);
        }

        #endregion
        #region products

        /// <summary>
        /// Starts empty, so a reply without a products key yields an empty list; a present key goes
        /// through ListNullableJsonConverter.
        /// </summary>
        private List<GetAllProduct> _products = new List<GetAllProduct>();

        [JsonConverter(typeof(ListNullableJsonConverter<GetAllProduct>))]
        public List<GetAllProduct> products
        {
            get => _products;
            set => SetProperty(ref _products, value);
        }

        #endregion
    }
}

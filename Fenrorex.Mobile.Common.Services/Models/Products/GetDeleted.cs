/*
 * Models the paged request and response for listing deleted products by modification date. A
 * GetDeletedRequest wraps GetDeletedParams, whose get-only values fix the query to deleted
 * products and return only productId. The caller sets only productDate.productDateBegin and any
 * paging inherited from PageParams. GetDeletedResponse returns the matching ids as a list of
 * GetDeletedResults.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Fenrorex.Mobile.Common.Services.Models.Products
{
    public class GetDeletedRequest : BaseRequest
    {
        private GetDeletedParams _params;
        public GetDeletedParams @params { get => _params; set => SetProperty(ref _params, value); }
    }

    public class GetDeletedParams : PageParams
    {
        public string returnProducts { get; } = "deleted";

        public List<string> returnElements { get; } = new List<string> { "productId" };

        /// <summary>
        /// This property is get-only, so the date is set by changing this instance; if left unset,
        /// productDateBegin keeps default(DateTime).
        /// </summary>
        public GetDeletedProductDate productDate { get; } = new GetDeletedProductDate();
    }

    public class GetDeletedProductDate : Observable
    {
        private DateTime _productDateBegin;
        [JsonConverter(typeof(DateTimeJsonConverter))]
        public DateTime productDateBegin { get => _productDateBegin; set => SetProperty(ref _productDateBegin, value); }
        public string productDateMode { get; } = "modified";
    }

    public class GetDeletedResponse: PageResponse
    {
        /// <summary>
        /// Starts as an empty list, so results is not null before a response fills it.
        /// </summary>
        private List<GetDeletedResults> _results = new List<GetDeletedResults>();
        [JsonConverter(typeof(ListNullableJsonConverter<GetDeletedResults>))]
        public List<GetDeletedResults> results { get => _results; set => SetProperty(ref _results, value); }
    }

    public class GetDeletedResults : Observable
    {
        private int _productId;
        public int productId { get => _productId; set => SetProperty(ref _productId, value); }
    }
}

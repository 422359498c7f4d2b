/*
 * Packed-orders reply: paging counters as nullable ints plus the GetOrdersPackedResult rows in
 * result, under BaseResponse and IPaginationResponse. Backing fields are declared together at the
 * top instead of beside each property.
 */
using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Common.Services.Models;
using System.Collections.Generic;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetOrdersPackedResponse : BaseResponse, IPaginationResponse
    {
        /// <summary>
        /// All four counters are int?, so any the server leaves out read as null, not 0.
        /// </summary>
        private int? _results_number_all;
        private int? _results_number_page;
        private int? _results_page;
        private int? _results_limit;
        /// <summary>
        /// Null when the reply lacks result; not pre-filled like the list on GetAllProductsResult.
        /// </summary>
        private List<GetOrdersPackedResult> _result;

        #region results_number_all

        public int? results_number_all
        {
            get => _results_number_all;
            set => SetProperty(ref _results_number_all, value);
        }

        #endregion

        #region results_number_page

        public int? results_number_page
        {
            get => _results_number_page;
            set => SetProperty(ref _results_number_page, value);
        }

        #endregion

        #region results_page

        /// <summary>
        /// results_page and results_limit share names and types with GetOrdersPackedRequest.
        /// </summary>
        public int? results_page
        {
            get => _results_page;
            set => SetProperty(ref _results_page, value);
        }

        #endregion

        #region results_limit

        public int? results_limit
        {
            get => _results_limit;
            set => SetProperty(ref _results_limit, value);
        }

        #endregion

        #region result

        public List<GetOrdersPackedResult> result
        {
            get => _result;
            set => SetProperty(ref _result, value);
        }

        #endregion
    }
}

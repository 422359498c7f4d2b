/*
 * Request for the packed-orders list. Unlike the other requests here, its fields sit directly on
 * the request rather than under @params; it implements IPaginationRequest and carries results_page
 * and results_limit.
 */
using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Common.Json;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetOrdersPackedRequest : BaseRequestOld, IPaginationRequest
    {
        #region results_page

        private int? _results_page;
        public int? results_page
        {
            get => _results_page;
            set => SetProperty(ref _results_page, value);
        }

        #endregion
        #region results_limit

        private int? _results_limit;
        public int? results_limit
        {
            get => _results_limit;
            set => SetProperty(ref _results_limit, value);
        }

        #endregion
        #region stock_id
        
        /// <summary>
        /// stock_id and order_sn are int? here, while GetOrderProductsResult holds both as strings,
        /// so a value taken from that reply has to be converted to int first.
        /// </summary>
        private int? _stock_id;
        public int? stock_id
        {
            get => _stock_id;
            set => SetProperty(ref _stock_id, value);
        }

        #endregion
        #region order_sn
        
        private int? _order_sn;
        public int? order_sn
        {
            get => _order_sn;
            set => SetProperty(ref _order_sn, value);
        }

        #endregion
    }
}

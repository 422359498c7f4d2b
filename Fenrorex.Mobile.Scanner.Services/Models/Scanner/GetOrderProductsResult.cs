/*
 * An order's products reply: the order_sn, stock_id, status and the list of GetOrderProduct lines.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetOrderProductsResult : Observable
    {
        #region order_sn

        /// <summary>
        /// A string here, while GetOrdersPackedRequest sends order_sn as int?.
        /// </summary>
        private string _order_sn;
        public string order_sn 
        {
            get => _order_sn;
            set => SetProperty(ref _order_sn, value);
        }

        #endregion
        #region stock_id
        
        /// <summary>
        /// A string here but an int? in GetOrdersPackedRequest.
        /// </summary>
        private string _stock_id;
        public string stock_id
        {
            get => _stock_id;
            set => SetProperty(ref _stock_id, value);
        }

        #endregion
        #region status

        /// <summary>
        /// Enum parsed by SetOrdersStatusesJsonConverter; unset it is the zero value of
        /// SetOrderStatuses.
        /// </summary>
        private SetOrderStatuses _status;
        [JsonConverter(typeof(SetOrdersStatusesJsonConverter))]
        public SetOrderStatuses status
        {
            get => _status;
            set => SetProperty(ref _status, value);
        }

        #endregion
        #region products
        
        /// <summary>
        /// Null when absent, not empty.
        /// </summary>
        private List<GetOrderProduct> _products;
        public List<GetOrderProduct> products
        {
            get => _products;
            set => SetProperty(ref _products, value);
        }

        #endregion
    }
}

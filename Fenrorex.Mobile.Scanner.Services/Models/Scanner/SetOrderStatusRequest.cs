/*
 * Request that changes the status of several orders in one call. Its params hold a list of orders,
 * and each order gives its code, the target status, a note and a forced flag. The status enum
 * passes through SetOrdersStatusesJsonConverter, which SetOrderStatusResponse reuses for the
 * status it reads back.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Extensions;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class SetOrderStatusRequest : BaseRequestOld
    {
        private SetOrderStatusParams _params;

        public SetOrderStatusParams @params
        {
            get => _params;
            set => SetProperty(ref _params, value);
        }
    }
    
    public class SetOrderStatusParams : Observable
    {
        /// <summary>
        /// Null until assigned, because no list is created here.
        /// </summary>
        private List<SetOrderStatusOrder> _orders;

        public List<SetOrderStatusOrder> orders
        {
            get => _orders;
            set => SetProperty(ref _orders, value);
        }
    }

    public class SetOrderStatusOrder : Observable
    {
        private string _order_code;
        private SetOrderStatuses _order_status;
        private string _order_note;
        /// <summary>
        /// Plain bool, so it is sent as false unless set.
        /// </summary>
        private bool _order_status_forced;

        public string order_code
        {
            get => _order_code;
            set => SetProperty(ref _order_code, value);
        }
        
        /// <summary>
        /// The same converter is used on order_status in SetOrderStatusResponseOrder, so a change
        /// here affects both directions.
        /// </summary>
        [JsonConverter(typeof(SetOrdersStatusesJsonConverter))]
        public SetOrderStatuses order_status
        {
            get => _order_status;
            set => SetProperty(ref _order_status, value);
        }

        public string order_note
        {
            get => _order_note;
            set => SetProperty(ref _order_note, value);
        }

        public bool order_status_forced
        {
            get => _order_status_forced;
            set => SetProperty(ref _order_status_forced, value);
        }
    }

    /// <summary>
    /// Closes EnumJsonConverter over SetOrderStatuses and adds nothing. It is shared by the request
    /// and the response status properties.
    /// </summary>
    public class SetOrdersStatusesJsonConverter : EnumJsonConverter<SetOrderStatuses>
    {
        
    }
}

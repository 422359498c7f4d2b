/*
 * Reply to the order status change. result.orders maps string keys to per-order entries. Each
 * entry inherits from Error and adds the order serial, the status it now has and an orderData
 * block; the status is read through the same converter as the request. orderData carries package
 * and courier lists, the client login and email, and a nested delivery address made only of
 * strings. Every object derives from Observable and stores through SetProperty.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class SetOrderStatusResponse : BaseResponse
    {
        /// <summary>
        /// Null if the reply has no result, so check it before reaching orders.
        /// </summary>
        private SetOrderStatusResult _result;

        public SetOrderStatusResult result
        {
            get => _result;
            set => SetProperty(ref _result, value);
        }
    }

    public class SetOrderStatusResult : Observable
    {
        /// <summary>
        /// Each JSON property name becomes a key. A missing or null orders leaves this null, so
        /// check it before looking up entries.
        /// </summary>
        private Dictionary<string, SetOrderStatusResponseOrder> _orders;

        public Dictionary<string, SetOrderStatusResponseOrder> orders
        {
            get => _orders;
            set => SetProperty(ref _orders, value);
        }
    }
    
    /// <summary>
    /// Each entry inherits the members of Error beside its own order fields.
    /// </summary>
    public class SetOrderStatusResponseOrder : Error
    {
        private string _order_sn;
        private SetOrderStatuses _order_status;
        /// <summary>
        /// orderData is camelCase while order_sn and order_status use underscores. Under default
        /// Newtonsoft naming the property names are the JSON keys, so keep each one as it stands.
        /// </summary>
        private SetOrderStatusOrderData _orderData;

        public string order_sn
        {
            get => _order_sn;
            set => SetProperty(ref _order_sn, value);
        }

        [JsonConverter(typeof(SetOrdersStatusesJsonConverter))]
        public SetOrderStatuses order_status
        {
            get => _order_status;
            set => SetProperty(ref _order_status, value);
        }

        public SetOrderStatusOrderData orderData
        {
            get => _orderData;
            set => SetProperty(ref _orderData, value);
        }
    }

    public class SetOrderStatusOrderData : Observable
    {
        private SetOrderStatusClientDeliveryAddress _clientDeliveryAddress;
        private List<string> _packages;
        /// <summary>
        /// A list despite the singular name, so the JSON value must be an array such as ["a"], not
        /// a bare string.
        /// </summary>
        private List<string> _courierName;
        private string _clientLogin;
        private string _clientEmail;

        public SetOrderStatusClientDeliveryAddress clientDeliveryAddress
        {
            get => _clientDeliveryAddress;
            set => SetProperty(ref _clientDeliveryAddress, value);
        }

        public List<string> packages
        {
            get => _packages;
            set => SetProperty(ref _packages, value);
        }

        public List<string> courierName
        {
            get => _courierName;
            set => SetProperty(ref _courierName, value);
        }

        public string clientLogin
        {
            get => _clientLogin;
            set => SetProperty(ref _clientLogin, value);
        }

        public string clientEmail
        {
            get => _clientEmail;
            set => SetProperty(ref _clientEmail, value);
        }
    }

    /// <summary>
    /// Every field is a string, so a zip code with a leading zero, such as 01234, keeps its exact
    /// text.
    /// </summary>
    public class SetOrderStatusClientDeliveryAddress : Observable
    {
        private string _firstName;
        private string _lastName;
        private string _firm;
        private string _street;
        private string _zipCode;
        private string _city;
        private string _country;
        private string _countryCode;
        private string _phoneCellular;
        private string _province;

        public string firstName
        {
            get => _firstName;
            set => SetProperty(ref _firstName, value);
        }

        public string lastName
        {
            get => _lastName;
            set => SetProperty(ref _lastName, value);
        }

        public string firm
        {
            get => _firm;
            set => SetProperty(ref _firm, value);
        }

        public string street
        {
            get => _street;
            set => SetProperty(ref _street, value);
        }

        public string zipCode
        {
            get => _zipCode;
            set => SetProperty(ref _zipCode, value);
        }

        public string city
        {
            get => _city;
            set => SetProperty(ref _city, value);
        }

        public string country
        {
            get => _country;
            set => SetProperty(ref _country, value);
        }

        public string countryCode
        {
            get => _countryCode;
            set => SetProperty(ref _countryCode, value);
        }

        public string phoneCellular
        {
            get => _phoneCellular;
            set => SetProperty(ref _phoneCellular, value);
        }

        public string province
        {
            get => _province;
            set => SetProperty(ref _province, value);
        }
    }
}

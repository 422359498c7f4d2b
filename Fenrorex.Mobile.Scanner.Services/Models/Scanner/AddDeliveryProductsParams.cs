/*
 * Carries the params for adding products to a delivery: ids for the delivery and package, the user
 * login and device id, and the product list. Each value is an Observable property whose setter
 * goes through SetProperty.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner.Common;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class AddDeliveryProductsParams : Observable
    {
        #region delivery_id

        /// <summary>
        /// Nullable, so a caller can leave the delivery unset, and a reply or payload without it
        /// leaves null rather than 0.
        /// </summary>
        private int? _delivery_id;
        public int? delivery_id
        {
            get => _delivery_id;
            set => SetProperty(ref _delivery_id, value);
        }

        #endregion
        #region user_login

        private string _user_login;
        public string user_login
        {
            get => _user_login;
            set => SetProperty(ref _user_login, value);
        }

        #endregion
        #region device_id

        private string _device_id;
        public string device_id
        {
            get => _device_id;
            set => SetProperty(ref _device_id, value);
        }

        #endregion
        #region products
        
        /// <summary>
        /// Holds DeliveryProduct items, the same element type that AddDeliveryProductsResponse
        /// returns in results; it starts null, not empty.
        /// </summary>
        private List<DeliveryProduct> _products;
        public List<DeliveryProduct> products
        {
            get => _products;
            set => SetProperty(ref _products, value);
        }

        #endregion
        #region package_id

        private int? _package_id;
        public int? package_id
        {
            get => _package_id;
            set => SetProperty(ref _package_id, value);
        }

        #endregion
    }
}

/*
 * Request that sends a batch of product lines. Each line names its product, size and order, and
 * carries a decimal aside amount and a reset flag. Unlike most requests here, the list sits
 * directly on the request instead of under a params wrapper.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class IncrementAsideRequest: BaseRequestOld
    {
        private List<IncrementAsideProduct> _products;

        public List<IncrementAsideProduct> products
        {
            get => _products;
            set => SetProperty(ref _products, value);
        }
    }

    public class IncrementAsideProduct : Observable
    {
        private int _product_id;
        /// <summary>
        /// size_id and order_id are strings while product_id is an int, so these two go out as JSON
        /// strings.
        /// </summary>
        private string _size_id;
        private string _order_id;
        private decimal _aside;
        private bool _reset;

        public int product_id
        {
            get => _product_id;
            set => SetProperty(ref _product_id, value);
        }

        public string size_id
        {
            get => _size_id;
            set => SetProperty(ref _size_id, value);
        }

        public string order_id
        {
            get => _order_id;
            set => SetProperty(ref _order_id, value);
        }

        /// <summary>
        /// decimal keeps fractional amounts exact; 1.5 is held without binary rounding.
        /// </summary>
        public decimal aside
        {
            get => _aside;
            set => SetProperty(ref _aside, value);
        }

        public bool reset
        {
            get => _reset;
            set => SetProperty(ref _reset, value);
        }
    }
}

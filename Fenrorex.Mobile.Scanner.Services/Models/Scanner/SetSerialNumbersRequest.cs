/*
 * Request that attaches serial numbers to ordered products. Its params hold a list of orders, each
 * with an int order number and a list of products. Each product names its id and size and the
 * serial numbers to store. SetSerialNumbersResponse reports back per order and product in one flat
 * list.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class SetSerialNumbersRequest: BaseRequestOld
    {
        private SetSerialNumbersParams _params;

        public SetSerialNumbersParams @params
        {
            get => _params;
            set => SetProperty(ref _params, value);
        }
    }

    public class SetSerialNumbersParams: Observable
    {
        private List<SetSerialNumbersOrder> _orders;

        public List<SetSerialNumbersOrder> orders
        {
            get => _orders;
            set => SetProperty(ref _orders, value);
        }
    }

    public class SetSerialNumbersOrder: Observable
    {
        /// <summary>
        /// An int, unlike the string order codes used by other requests here.
        /// </summary>
        private int _order_number;
        private List<SetSerialNumbersProduct> _products;

        public int order_number
        {
            get => _order_number;
            set => SetProperty(ref _order_number, value);
        }

        public List<SetSerialNumbersProduct> products
        {
            get => _products;
            set => SetProperty(ref _products, value);
        }
    }

    public class SetSerialNumbersProduct: Observable
    {
        private int _product_id;
        private string _size_id;
        /// <summary>
        /// Several serials can go with one product line. None of these lists is created here, so
        /// each stays null until assigned.
        /// </summary>
        private List<string> _serial_numbers;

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

        public List<string> serial_numbers
        {
            get => _serial_numbers;
            set => SetProperty(ref _serial_numbers, value);
        }
    }
}

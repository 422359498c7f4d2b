/*
 * Describes one product on a return, as listed in GetReturnProductsResult. It fulfils IGetProduct
 * and IProductCodeFenrorex, so it can stand where those interfaces are expected. Most values are
 * set through Observable.SetProperty, and the serial number fields go through custom Newtonsoft
 * converters. aside, stock_id and CodeFenrorex are read-only.
 */
using System;
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models.Products;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner.Common;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetReturnProduct : Observable, IGetProduct, IProductCodeFenrorex
    {
        private int _id;
        private string _name;
        private decimal _quantity;
        private bool _unit_fraction;
        private List<string> _codes;
        private string _size_id;
        private SerialNumberStatuses _serial_number_config;
        private List<string> _serial_numbers;


        public int id
        {
            get => _id; set => SetProperty(ref _id, value);
        }
        public string name
        {
            get => _name; set => SetProperty(ref _name, value);
        }
        public decimal quantity
        {
            get => _quantity; set => SetProperty(ref _quantity, value);
        }
        /// <summary>
        /// Has no setter, no initializer and no constructor assigns it, so it always reads 0.
        /// </summary>
        public decimal aside { get; }
        public bool unit_fraction
        {
            get => _unit_fraction; set => SetProperty(ref _unit_fraction, value);
        }
        public List<string> codes
        {
            get => _codes; set => SetProperty(ref _codes, value);
        }
        public string size_id
        {
            get => _size_id; set => SetProperty(ref _size_id, value);
        }

        /// <summary>
        /// Newtonsoft reads and writes this enum through SerialNumberStatusesJsonConverter instead
        /// of its default enum handling.
        /// </summary>
        [JsonConverter(typeof(SerialNumberStatusesJsonConverter))]
        public SerialNumberStatuses serial_number_config
        {
            get => _serial_number_config; set => SetProperty(ref _serial_number_config, value);
        }

        /// <summary>
        /// Serialized through DictionaryToListJsonConverter&lt;int,string&gt; rather than
        /// Newtonsoft's default list handling.
        /// </summary>
        [JsonConverter(typeof(DictionaryToListJsonConverter<int,string>))]
        public List<string> serial_numbers
        {
            get => _serial_numbers; set => SetProperty(ref _serial_numbers, value);
        }
        
        /// <summary>
        /// Unlike code_fenrorex on the lookup model, this always adds the dash and size and
        /// lowercases both. Example: id 15, size "M" gives "15-m".
        /// </summary>
        public string CodeFenrorex => $@"{_id}-{_size_id}".ToLower();
        /// <summary>
        /// Fixed to an empty string with no setter, unlike the string stock_id held on
        /// GetReturnProductsResult.
        /// </summary>
        public string stock_id { get; } = string.Empty;
    }
}

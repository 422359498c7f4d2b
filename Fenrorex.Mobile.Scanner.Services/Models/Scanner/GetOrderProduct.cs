/*
 * An order line read from the get-order-products reply, with quantities, codes, stock and size
 * ids, and serial-number settings; several values pass through custom Newtonsoft.Json converters.
 * CodeFenrorex is built from id and size_id on each read rather than stored.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models.Products;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner.Common;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    /// <summary>
    /// An order line; it also gives a combined CodeFenrorex for matching against catalogue codes.
    /// </summary>
    public class GetOrderProduct : Observable, IGetProduct, IProductCodeFenrorex
    {
        #region id
        
        private int _id;
        public int id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        #endregion
        #region name

        private string _name;
        public string name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        #endregion
        #region quantity

        /// <summary>
        /// quantity and aside are decimal and use DecimalJsonConverter, so their JSON form is read
        /// by that converter rather than by Newtonsoft's default number handling.
        /// </summary>
        private decimal _quantity;
        [Newtonsoft.Json.JsonConverter(typeof(DecimalJsonConverter))]
        public decimal quantity
        {
            get => _quantity;
            set => SetProperty(ref _quantity, value);
        }

        #endregion
        #region aside
        
        private decimal _aside;
        [Newtonsoft.Json.JsonConverter(typeof(DecimalJsonConverter))]
        public decimal aside
        {
            get => _aside;
            set => SetProperty(ref _aside, value);
        }

        #endregion
        #region unit_fraction
        
        /// <summary>
        /// Read and written through BoolJsonConverter; false when absent.
        /// </summary>
        private bool _unit_fraction;
        [Newtonsoft.Json.JsonConverter(typeof(BoolJsonConverter))]
        public bool unit_fraction
        {
            get => _unit_fraction;
            set => SetProperty(ref _unit_fraction, value);
        }

        #endregion
        #region codes
        
        /// <summary>
        /// codes and serial_numbers start null, unlike the pre-filled lists on GetAllProduct, so
        /// callers must null-check before enumerating.
        /// </summary>
        private List<string> _codes;
        public List<string> codes
        {
            get => _codes;
            set => SetProperty(ref _codes, value);
        }

        #endregion
        #region stock_id
        
        private string _stock_id;
        public string stock_id
        {
            get => _stock_id;
            set => SetProperty(ref _stock_id, value);
        }

        #endregion
        #region size_id

        private string _size_id;
        public string size_id
        {
            get => _size_id;
            set => SetProperty(ref _size_id, value);
        }

        #endregion
        #region serial_number_config

        /// <summary>
        /// An enum value handled by SerialNumberStatusesJsonConverter; if never set it holds the
        /// zero value of SerialNumberStatuses.
        /// </summary>
        private SerialNumberStatuses _serial_number_config;
        [Newtonsoft.Json.JsonConverter(typeof(SerialNumberStatusesJsonConverter))]
        public SerialNumberStatuses serial_number_config
        {
            get => _serial_number_config;
            set => SetProperty(ref _serial_number_config, value);
        }

        #endregion
        #region serial_numbers
        
        private List<string> _serial_numbers;
        public List<string> serial_numbers
        {
            get => _serial_numbers;
            set => SetProperty(ref _serial_numbers, value);
        }

        #endregion

        #region CodeFenrorex

        /// <summary>
        /// Get-only and computed from the backing fields: id 42 with size_id "XL" gives "42-xl",
        /// and a null size_id gives "42-". Newtonsoft.Json will write it when serialising but has
        /// no setter to fill when reading.
        /// </summary>
        public string CodeFenrorex
        {
            get => $"{_id}-{_size_id}".ToLower();
        }

        #endregion
    }
}

/*
 * Reply to the serial number request. It derives from BaseResponseOld rather than BaseResponse and
 * holds a flat results list. Each result repeats the order number, product id, size and serials it
 * refers to, with a nullable fault code and a fault text for that line.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class SetSerialNumbersResponse : BaseResponseOld
    {
        private List<SetSerialNumbersResult> _results;

        public List<SetSerialNumbersResult> results
        {
            get => _results;
            set => SetProperty(ref _results, value);
        }
    }

    public class SetSerialNumbersResult : Observable
    {
        private int _order_number;
        private int _product_id;
        private string _size_id;
        private List<string> _serial_numbers;
        private int? _fault_code;
        private string _fault_string;

        public int order_number
        {
            get => _order_number;
            set => SetProperty(ref _order_number, value);
        }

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

        /// <summary>
        /// The setter turns null into 0. Assigning null, as deserializing an explicit null does,
        /// stores 0, so after any assignment the getter returns a number. Only a result whose
        /// fault_code was never assigned still reads null.
        /// </summary>
        public int? fault_code
        {
            get => _fault_code;
            set
            {
                if (value.HasValue)
                    SetProperty(ref _fault_code, value);
                else
                    SetProperty(ref _fault_code, 0);
            }
        }
        
        /// <summary>
        /// Unlike fault_code, this is stored as given, so null stays null.
        /// </summary>
        public string fault_string
        {
            get => _fault_string;
            set => SetProperty(ref _fault_string, value);
        }
    }
}

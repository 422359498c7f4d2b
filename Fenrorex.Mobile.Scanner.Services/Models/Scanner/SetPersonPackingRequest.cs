/*
 * Request that records who packed an order. It sends person_packing and order_sn under params, and
 * SetPersonPackingResponse returns the same two fields at its top level.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class SetPersonPackingRequest : BaseRequestOld
    {
        private SetPersonPackingParams _params;

        public SetPersonPackingParams @params
        {
            get => _params;
            set => SetProperty(ref _params, value);
        }
    }

    public class SetPersonPackingParams : Observable
    {
        /// <summary>
        /// Both values are plain strings passed as given; nothing here checks them.
        /// </summary>
        private string _person_packing;
        private string _order_sn;

        public string person_packing
        {
            get => _person_packing;
            set => SetProperty(ref _person_packing, value);
        }

        public string order_sn
        {
            get => _order_sn;
            set => SetProperty(ref _order_sn, value);
        }
    }
}

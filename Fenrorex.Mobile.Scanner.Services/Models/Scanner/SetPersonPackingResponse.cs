/*
 * Reply to the packing assignment. It carries person_packing and order_sn directly on the
 * response, with no result wrapper, mirroring the two request fields.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Services.Models;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class SetPersonPackingResponse : BaseResponse
    {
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

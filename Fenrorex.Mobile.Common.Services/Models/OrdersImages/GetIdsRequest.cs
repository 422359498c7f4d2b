/*
 * Image id listing request envelope: the inherited request fields plus @params naming the order.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.OrdersImages
{
    public class GetIdsRequest : BaseRequest
    {
        private GetIdsParams _params;

        public GetIdsParams @params
        {
            get { return _params; }
            set { SetProperty(ref _params, value); }
        }
    }
}

/*
 * Single-image request envelope: the inherited request fields plus @params naming the image and
 * order.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.OrdersImages
{
    public class GetRequest : BaseRequest
    {
        private GetParams _params;

        public GetParams @params
        {
            get { return _params; }
            set { SetProperty(ref _params, value); }
        }
    }
}

/*
 * Single-image response: the inherited response fields plus a result object wrapping the image.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.OrdersImages
{
    public class GetResponse : BaseResponse
    {
        private GetResult _result;

        public GetResult result
        {
            get { return _result; }
            set { SetProperty(ref _result, value); }
        }
    }
}

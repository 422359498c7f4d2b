/*
 * Image id listing response: inherited response fields plus one result object whose list holds the
 * ids.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.OrdersImages
{
    public class GetIdsResponse : BaseResponse
    {
        private GetIdsResult _result;

        public GetIdsResult result
        {
            get { return _result; }
            set { SetProperty(ref _result, value); }
        }
    }
}

/*
 * Image delete request envelope: the inherited request fields plus @params, the order and image
 * list.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.OrdersImages
{
    public class DeleteRequest : BaseRequest
    {
        private DeleteParams _params;

        public DeleteParams @params
        {
            get { return _params; }
            set { SetProperty(ref _params, value); }
        }
    }
}

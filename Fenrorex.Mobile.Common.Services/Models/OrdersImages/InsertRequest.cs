/*
 * Image upload request envelope: the inherited request fields plus @params holding the order and
 * images.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.OrdersImages
{
    public class InsertRequest : BaseRequest
    {
        private InsertParams _params;

        public InsertParams @params
        {
            get { return _params; }
            set { SetProperty(ref _params, value); }
        }
    }
}

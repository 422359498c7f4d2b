/*
 * One entry of the image id list, holding just the numeric image id.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.OrdersImages
{
    public class GetImageId : Observable
    {
        private int _id;

        public int id
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }
    }
}

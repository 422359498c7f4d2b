/*
 * Wraps the returned image record; it stays null if the response has no image.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.OrdersImages
{
    public class GetResult : Observable
    {
        private GetImage _image;

        public GetImage image
        {
            get { return _image; }
            set { SetProperty(ref _image, value); }
        }
    }
}

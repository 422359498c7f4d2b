/*
 * Parameters for fetching one image: the image id together with the serial number of the order it
 * belongs to.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.OrdersImages
{
    public class GetParams : Observable
    {
        private int _imageId;

        private int _orderSerialNumber;

        public int imageId
        {
            get { return _imageId; }
            set { SetProperty(ref _imageId, value); }
        }

        public int orderSerialNumber
        {
            get { return _orderSerialNumber; }
            set { SetProperty(ref _orderSerialNumber, value); }
        }
    }
}

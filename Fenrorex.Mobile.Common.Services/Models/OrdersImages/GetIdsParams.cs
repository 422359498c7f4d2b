/*
 * Parameters for listing the image ids of an order; the only key is the numeric order serial
 * number.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.OrdersImages
{
    public class GetIdsParams : Observable
    {
        private int _orderSerialNumber;

        public int orderSerialNumber
        {
            get { return _orderSerialNumber; }
            set { SetProperty(ref _orderSerialNumber, value); }
        }
    }
}

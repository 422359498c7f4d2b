/*
 * Order reference for an image delete. It carries both a text order id and a numeric order serial
 * number, and each is sent as set.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.OrdersImages
{
    public class DeleteOrder : Observable
    {
        private string _orderId;

        private int _orderSerialNumber;

        public string orderId
        {
            get { return _orderId; }
            set { SetProperty(ref _orderId, value); }
        }

        public int orderSerialNumber
        {
            get { return _orderSerialNumber; }
            set { SetProperty(ref _orderSerialNumber, value); }
        }
    }
}

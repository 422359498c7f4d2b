/*
 * One product line inside a location: a product id, a size id kept as text, and a decimal quantity
 * so that fractional amounts are not truncated.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.Locations
{
    public class GetLocationsProduct : Observable
    {
        private int _productId;

        private string _sizeId;

        private decimal _quantity;

        public int productId
        {
            get { return _productId; }
            set { SetProperty(ref _productId, value); }
        }

        public string sizeId
        {
            get { return _sizeId; }
            set { SetProperty(ref _sizeId, value); }
        }

        public decimal quantity
        {
            get { return _quantity; }
            set { SetProperty(ref _quantity, value); }
        }
    }
}

/*
 * Holds per-stock figures for a looked-up product: a stock id with quantity and dispositions. Both
 * figures are decimals, so fractional amounts such as 2.5 pass through unrounded.
 * GetProductsInfoResponseProduct.quantities holds a list of these.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetProductsInfoQuantity: Observable
    {
        private int _stock_id;
        private decimal _quantity;
        private decimal _dispositions;


        public int stock_id
        {
            get => _stock_id; set => SetProperty(ref _stock_id, value);
        }
        
        public decimal quantity
        {
            get => _quantity; set => SetProperty(ref _quantity, value);
        }
        
        public decimal dispositions
        {
            get => _dispositions; set => SetProperty(ref _dispositions, value);
        }
    }
}

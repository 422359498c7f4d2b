/*
 * Params for fetching an order's products, holding a single order_code string.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetOrderProductsParams : Observable
    {
        #region order_code
        
        private string _order_code;
        public string order_code
        {
            get => _order_code;
            set => SetProperty(ref _order_code, value);
        }

        #endregion
    }
}

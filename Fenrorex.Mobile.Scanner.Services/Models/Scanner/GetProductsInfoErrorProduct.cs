/*
 * Pairs one requested product, in the same GetProductsInfoProduct shape sent in
 * GetProductsInfoParams, with the Error reported for it. GetProductsInfoResponse carries a list of
 * these beside the products that were found.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner.Common;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetProductsInfoErrorProduct : Observable
    {
        private GetProductsInfoProduct _paramProduct;
        private Error _error;


        public GetProductsInfoProduct paramProduct
        {
            get => _paramProduct; set => SetProperty(ref _paramProduct, value);
        }
        public Error error
        {
            get => _error; set => SetProperty(ref _error, value);
        }
    }
}

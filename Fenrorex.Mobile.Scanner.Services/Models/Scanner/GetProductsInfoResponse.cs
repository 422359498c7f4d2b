/*
 * Reply to a product info lookup. It adds two lists to BaseResponse: the products found, and
 * errorProducts, which pairs each failed request entry with its Error. Both lists start null and
 * stay null unless assigned.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetProductsInfoResponse : BaseResponse
    {
        private List<GetProductsInfoResponseProduct> _products;
        private List<GetProductsInfoErrorProduct> _errorProducts;


        public List<GetProductsInfoResponseProduct> products
        {
            get => _products; set => SetProperty(ref _products, value);
        }
        public List<GetProductsInfoErrorProduct> errorProducts
        {
            get => _errorProducts; set => SetProperty(ref _errorProducts, value);
        }
    }
}

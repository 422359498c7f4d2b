/*
 * One page of stocktaking products: page and page_all as nullable ints, plus the products. A
 * caller paging through results can compare page with page_all, but both are null when the reply
 * leaves them out.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetStocktakingProductsResult : Observable
    {
        private int? _page;
        private int? _page_all;
        private List<GetStocktakingProduct> _products;


        public int? page
        {
            get => _page; set => SetProperty(ref _page, value);
        }
        public int? page_all
        {
            get => _page_all; set => SetProperty(ref _page_all, value);
        }
        public List<GetStocktakingProduct> products
        {
            get => _products; set => SetProperty(ref _products, value);
        }
    }
}

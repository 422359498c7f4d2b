/*
 * Request payload for a product info lookup: the products to look up and an optional stock.
 * stockId is nullable, so leaving it unset stays distinct from stock 0.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetProductsInfoParams : Observable
    {
        private List<GetProductsInfoProduct> _products;
        private int? _stockId;


        public List<GetProductsInfoProduct> products
        {
            get => _products; set => SetProperty(ref _products, value);
        }
        
        public int? stockId
        {
            get => _stockId; set => SetProperty(ref _stockId, value);
        }
    }
}

/*
 * Body of a return products reply: the return id, its stock id, and the GetReturnProduct entries.
 * stock_id here is a string, while GetShopDataStock holds its stock_id as a nullable int.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetReturnProductsResult : Observable
    {
        private int _return_id;
        private string _stock_id;
        private List<GetReturnProduct> _products;


        public int return_id
        {
            get => _return_id; set => SetProperty(ref _return_id, value);
        }
        public string stock_id
        {
            get => _stock_id; set => SetProperty(ref _stock_id, value);
        }
        public List<GetReturnProduct> products
        {
            get => _products; set => SetProperty(ref _products, value);
        }
    }
}

/*
 * Parameters for fetching stocktaking products: the stocktaking id, a user login and optional
 * paging. results_limit and results_page are nullable, so either can be left out as null.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetStocktakingProductsParams : Observable
    {
        /// <summary>
        /// Non-nullable, so it is 0 unless assigned.
        /// </summary>
        private int _stocktaking_id;
        private string _user_login;
        private int? _results_limit;
        private int? _results_page;


        public int stocktaking_id
        {
            get => _stocktaking_id; set => SetProperty(ref _stocktaking_id, value);
        }
        public string user_login
        {
            get => _user_login; set => SetProperty(ref _user_login, value);
        }
        public int? results_limit
        {
            get => _results_limit; set => SetProperty(ref _results_limit, value);
        }
        public int? results_page
        {
            get => _results_page; set => SetProperty(ref _results_page, value);
        }
    }
}

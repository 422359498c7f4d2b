/*
 * Parameters for fetching a return's products, carrying only the return_code string.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetReturnProductsParams : Observable
    {
        private string _return_code;


        public string return_code
        {
            get => _return_code; set => SetProperty(ref _return_code, value);
        }
    }
}

/*
 * Reply to a stocktaking products request, adding to BaseResponse one result with the paging
 * numbers and the products list.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetStocktakingProductsResponse : BaseResponse
    {
        private GetStocktakingProductsResult _result;


        public GetStocktakingProductsResult result
        {
            get => _result; set => SetProperty(ref _result, value);
        }
    }
}

/*
 * Stocktaking products request built on BaseRequestOld. Its single @params property, named params,
 * carries the stocktaking id, login and paging values.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Common.Services.Models.Products;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetStocktakingProductsRequest : BaseRequestOld
    {
        private GetStocktakingProductsParams _params;

        public  GetStocktakingProductsParams @params
        {
            get => _params; set => SetProperty(ref _params, value);
        }
    }
}

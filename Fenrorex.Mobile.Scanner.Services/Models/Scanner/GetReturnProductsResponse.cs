/*
 * Reply to a return products request, adding to BaseResponse a single result that holds the return
 * id, stock and products.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetReturnProductsResponse : BaseResponse
    {
        private GetReturnProductsResult _result;


        public GetReturnProductsResult result
        {
            get => _result; set => SetProperty(ref _result, value);
        }
    }
}

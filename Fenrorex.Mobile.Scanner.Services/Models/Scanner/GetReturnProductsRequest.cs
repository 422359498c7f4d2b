/*
 * Return products request built on BaseRequestOld. The @ lets the C# keyword params be used as an
 * identifier, so the property itself is named params.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Common.Services.Models.Products;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetReturnProductsRequest : BaseRequestOld
    {
        private GetReturnProductsParams _params;

        public GetReturnProductsParams @params
        {
            get => _params; set => SetProperty(ref _params, value);
        }
    }
}

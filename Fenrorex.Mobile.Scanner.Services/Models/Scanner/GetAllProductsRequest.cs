/*
 * Request envelope for the all-products call, nesting GetAllProductsParams under @params; the @ is
 * needed because params is a C# keyword.
 */
using Fenrorex.Mobile.Common.Services.Models;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetAllProductsRequest : BaseRequestOld
    {
        #region params

        private GetAllProductsParams _params;
        public GetAllProductsParams @params
        {
            get => _params;
            set => SetProperty(ref _params, value);
        }

        #endregion
    }
}

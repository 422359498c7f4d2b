/*
 * Request envelope nesting GetOrderProductsParams under @params, escaped with @ since params is a
 * reserved word in C#.
 */
using Fenrorex.Mobile.Common.Services.Models;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetOrderProductsRequest : BaseRequestOld
    {
        #region params

        private GetOrderProductsParams _params;
        public GetOrderProductsParams @params
        {
            get => _params;
            set => SetProperty(ref _params, value);
        }

        #endregion
    }
}

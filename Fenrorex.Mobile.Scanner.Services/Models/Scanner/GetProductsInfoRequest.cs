/*
 * Request envelope nesting GetProductsInfoParams under @params, the @ being required because
 * params is a C# keyword.
 */
using Fenrorex.Mobile.Common.Services.Models;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetProductsInfoRequest : BaseRequestOld
    {
        #region params

        private GetProductsInfoParams _params;
        public GetProductsInfoParams @params
        {
            get => _params;
            set => SetProperty(ref _params, value);
        }

        #endregion
    }
}

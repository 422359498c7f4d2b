/*
 * Wraps AddDeliveryProductsParams under the property @params on top of BaseRequestOld, escaped
 * with @ because params is a C# keyword.
 */
using Fenrorex.Mobile.Common.Services.Models;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class AddDeliveryProductsRequest : BaseRequestOld
    {
        #region params

        private AddDeliveryProductsParams _params;
        public AddDeliveryProductsParams @params
        {
            get => _params;
            set => SetProperty(ref _params, value);
        }

        #endregion
    }
}

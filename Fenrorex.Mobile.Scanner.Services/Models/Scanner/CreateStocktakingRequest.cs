/*
 * Request envelope that nests CreateStocktakingParams under @params, the @ letting the C# keyword
 * params serve as the property name.
 */
using Fenrorex.Mobile.Common.Services.Models;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class CreateStocktakingRequest : BaseRequestOld
    {
        #region params

        private CreateStocktakingParams _params;
        public CreateStocktakingParams @params
        {
            get => _params;
            set => SetProperty(ref _params, value);
        }

        #endregion
    }
}

/*
 * Response for creating a stocktaking, exposing the parsed CreateStocktakingResult as result; it
 * stays null when the payload has no result key.
 */
using Fenrorex.Mobile.Common.Services.Models;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class CreateStocktakingResponse : BaseResponse
    {
        #region result
        
        private CreateStocktakingResult _result;
        public CreateStocktakingResult result
        {
            get => _result;
            set => SetProperty(ref _result, value);
        }

        #endregion
    }
}

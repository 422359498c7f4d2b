/*
 * Response for the all-products call, exposing one GetAllProductsResult under result, which is
 * null when the reply carries no result key.
 */
using Fenrorex.Mobile.Common.Services.Models;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetAllProductsResponse : BaseResponse
    {
        #region result
        
        private GetAllProductsResult _result;
        public GetAllProductsResult result
        {
            get => _result;
            set => SetProperty(ref _result, value);
        }

        #endregion
    }
}

/*
 * Response for fetching order products, wrapping one GetOrderProductsResult as result, left null
 * if the reply has no result.
 */
using Fenrorex.Mobile.Common.Services.Models;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetOrderProductsResponse : BaseResponse
    {
        #region result
        
        private GetOrderProductsResult _result;
        public GetOrderProductsResult result
        {
            get => _result;
            set => SetProperty(ref _result, value);
        }

        #endregion
    }
}

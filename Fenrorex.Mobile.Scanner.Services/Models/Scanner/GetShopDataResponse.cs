/*
 * Response model carrying the shop settings result; assigning result stores it through the base
 * class's SetProperty.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    /// <summary>
    /// Response holding the shop settings result.
    /// </summary>
    public class GetShopDataResponse : BaseResponse
    {
        private GetShopDataResult _result;

        public GetShopDataResult result
        {
            // The setter calls SetProperty instead of writing _result directly, so any change
            // handling in the base class runs on each assignment.
            get => _result; set => SetProperty(ref _result, value);
        }
    }
}

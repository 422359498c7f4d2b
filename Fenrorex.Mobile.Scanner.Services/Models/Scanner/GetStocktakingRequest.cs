/*
 * Request body that asks for stocktaking data for one stock. The outer request derives from
 * BaseRequestOld, and the stock_id string sits inside a nested params object.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetStocktakingRequest: BaseRequestOld
    {
        private GetStocktakingParams _params;

        /// <summary>
        /// The @ only escapes the C# keyword, so the member is named params.
        /// </summary>
        public GetStocktakingParams @params
        {
            get => _params;
            set => SetProperty(ref _params, value);
        }
    }

    public class GetStocktakingParams: Observable
    {
        private string _stock_id;

        public string stock_id
        {
            get => _stock_id;
            set => SetProperty(ref _stock_id, value);
        }
    }
}

/*
 * Document status request. Unlike the other requests here, it derives from BaseRequest rather than
 * BaseRequestOld, and its @params property is named params.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner.Common;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetStatusStockDocumentsRequest : BaseRequest
    {
        private GetStatusStockDocumentsParams _params;


        public  GetStatusStockDocumentsParams @params
        {
            get => _params; set => SetProperty(ref _params, value);
        }
    }
}

/*
 * Request envelope for the panel printers call. The inherited request base carries the shared
 * fields, and @params holds the call's own parameters.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.Fiskalizator
{
    public class GetPanelPrintersRequest : BaseRequest
    {
        private GetPanelPrintersParams _params;

        /// <summary>
        /// The @ only escapes the C# keyword, so the member is named params.
        /// </summary>
        public GetPanelPrintersParams @params
        {
            get { return _params; }
            set { SetProperty(ref _params, value); }
        }
    }
}

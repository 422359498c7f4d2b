/*
 * Locations request envelope: the inherited request fields plus @params, where the @ only escapes
 * the keyword params.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.Locations
{
    public class GetRequest : BaseRequest
    {
        private GetParams _params;

        public GetParams @params
        {
            get { return _params; }
            set { SetProperty(ref _params, value); }
        }
    }
}

/*
 * Request envelope nesting GetPackagesParams under @params, where the @ escapes the C# keyword
 * params.
 */
using Fenrorex.Mobile.Common.Services.Models;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetPackagesRequest : BaseRequestOld
    {
        #region params

        private GetPackagesParams _params;
        public GetPackagesParams @params
        {
            get => _params;
            set => SetProperty(ref _params, value);
        }

        #endregion
    }
}

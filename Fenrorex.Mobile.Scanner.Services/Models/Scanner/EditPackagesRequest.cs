/*
 * Request envelope for editing packages that nests EditPackagesRequestParams under @params, whose
 * name needs the @ because params is a keyword.
 */
using Fenrorex.Mobile.Common.Services.Models;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class EditPackagesRequest : BaseRequestOld
    {
        #region params

        private EditPackagesRequestParams _params;
        public EditPackagesRequestParams @params
        {
            get => _params;
            set => SetProperty(ref _params, value);
        }

        #endregion
    }
}

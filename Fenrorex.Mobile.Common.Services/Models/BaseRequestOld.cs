using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models
{
    /// <summary>
    /// Request of the older gates, authenticated with system_login and system_key.
    /// </summary>
    public class BaseRequestOld : Observable, IBaseRequest
    {
        #region | Presentation Properties |

        private AuthenticateOld _authenticate;

        public AuthenticateOld authenticate
        {
            get { return _authenticate; }
            set { SetProperty(ref _authenticate, value); }
        }

        #endregion
    }
}

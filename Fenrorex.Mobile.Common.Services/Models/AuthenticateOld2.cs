/*
 * Holds the login and key that BaseRequestOld2 sends under the camelCase names systemLogin and
 * systemKey. Each setter goes through SetProperty, so PropertyChanged is raised only when the
 * value actually differs.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models
{
    /// <summary>
    /// Login and key block of BaseRequestOld2.
    /// </summary>
    public class AuthenticateOld2 : Observable
    {
        #region | Presentation Properties |

        private string _systemLogin;
        private string _systemKey;

        public string systemLogin
        {
            get { return _systemLogin; }
            set { SetProperty(ref _systemLogin, value); }
        }

        public string systemKey
        {
            get { return _systemKey; }
            set { SetProperty(ref _systemKey, value); }
        }

        #endregion
    }
}

using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models
{
    /// <summary>
    /// Login and key block of BaseRequest; the property names are the JSON keys.
    /// </summary>
    public class Authenticate : Observable
    {
        #region | Presentation Properties |

        private string _userLogin;
        private string _authenticateKey;

        public string userLogin
        {
            get { return _userLogin; }
            set { SetProperty(ref _userLogin, value); }
        }

        public string authenticateKey
        {
            get { return _authenticateKey; }
            set { SetProperty(ref _authenticateKey, value); }
        }

        #endregion
    }
}

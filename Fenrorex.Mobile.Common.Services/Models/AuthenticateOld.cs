using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models
{
    /// <summary>
    /// Login and key block of BaseRequestOld, in the snake_case keys of the older gates.
    /// </summary>
    public class AuthenticateOld : Observable
    {
        #region | Presentation Properties |

        private string _system_login;
        private string _system_key;

        public string system_login
        {
            get { return _system_login; }
            set { SetProperty(ref _system_login, value); }
        }

        public string system_key
        {
            get { return _system_key; }
            set { SetProperty(ref _system_key, value); }
        }

        #endregion
    }
}

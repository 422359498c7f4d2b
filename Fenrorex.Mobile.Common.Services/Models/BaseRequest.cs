using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models
{
    /// <summary>
    /// Request whose authenticate block is filled by BasePanelApi before sending.
    /// </summary>
    public class BaseRequest : Observable, IBaseRequest
    {
        #region | Presentation Properties |

        private Authenticate _authenticate;

        public Authenticate authenticate
        {
            get { return _authenticate; }
            set { SetProperty(ref _authenticate, value); }
        }

        #endregion
    }
}

/*
 * Request base whose only property nests an AuthenticateOld2 block. IBaseRequest marks it as a
 * request type, and the setter notifies bindings only when a different block reference is
 * assigned.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models
{
    /// <summary>
    /// Request authenticated with systemLogin and systemKey.
    /// </summary>
    public class BaseRequestOld2 : Observable, IBaseRequest
    {
        #region | Presentation Properties |

        private AuthenticateOld2 _authenticate;

        public AuthenticateOld2 authenticate
        {
            get { return _authenticate; }
            set { SetProperty(ref _authenticate, value); }
        }

        #endregion
    }
}

using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models
{
    /// <summary>
    /// Response base of the older gates, whose error block uses fault_code and fault_string.
    /// </summary>
    public class BaseResponseOld : Observable, IBaseResponse
    {
        #region | Presentation Properties |

        private ErrorOld _errors;

        public ErrorOld errors
        {
            get { return _errors; }
            set { SetProperty(ref _errors, value); }
        }

        #endregion
    }
}

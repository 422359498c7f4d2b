using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models
{
    /// <summary>
    /// Response base; errors is null when the server sent no error block.
    /// </summary>
    public class BaseResponse : Observable, IBaseResponse
    {
        #region | Presentation Properties |

        private Error _errors;

        public Error errors
        {
            get { return _errors; }
            set { SetProperty(ref _errors, value); }
        }

        #endregion
    }
}

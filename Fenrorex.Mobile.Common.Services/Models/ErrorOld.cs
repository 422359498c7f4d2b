using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models
{
    /// <summary>
    /// Error block of BaseResponseOld, in the snake_case keys of the older gates.
    /// </summary>
    public class ErrorOld : Observable
    {
        #region | Presentation Properties |

        private int _fault_code;
        private string _fault_string;

        public int fault_code
        {
            get { return _fault_code; }
            set { SetProperty(ref _fault_code, value); }
        }

        public string fault_string
        {
            get { return _fault_string; }
            set { SetProperty(ref _fault_string, value); }
        }

        #endregion
    }
}

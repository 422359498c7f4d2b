/*
 * Server error block with an integer code and message text. Session treats a null block or
 * faultCode 0 as success, and any other code as a refusal that it keeps in LastError.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models
{
    /// <summary>
    /// Error block of a response; faultCode 0 means no error.
    /// </summary>
    public class Error : Observable
    {
        #region | Presentation Properties |

        private int _faultCode;
        private string _faultString;

        public int faultCode
        {
            get { return _faultCode; }
            set { SetProperty(ref _faultCode, value); }
        }

        public string faultString
        {
            get { return _faultString; }
            set { SetProperty(ref _faultString, value); }
        }

        #endregion
    }
}

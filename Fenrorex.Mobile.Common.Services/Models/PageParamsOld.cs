/*
 * Paging request values under snake_case names for the older gates. Both are nullable, so a page
 * or limit can stay null. Implementing IPaginationRequest lets the class be passed wherever that
 * interface is expected.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models
{
    /// <summary>
    /// Paging inputs in the snake_case keys of the older gates.
    /// </summary>
    public class PageParamsOld : Observable, IPaginationRequest
    {
        #region | Presentation Properties |

        private int? _results_page;
        private int? _results_limit;

        public int? results_page
        {
            get { return _results_page; }
            set { SetProperty(ref _results_page, value); }
        }

        public int? results_limit
        {
            get { return _results_limit; }
            set { SetProperty(ref _results_limit, value); }
        }

        #endregion
    }
}

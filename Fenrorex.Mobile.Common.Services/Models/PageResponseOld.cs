/*
 * Holds the same four nullable paging values as PageResponse under snake_case names, and
 * implements IPaginationResponse. It derives from BaseResponse, not BaseResponseOld, so its errors
 * block reads as Error with faultCode and faultString, not as ErrorOld with fault_code. A value
 * missing from the reply stays null.
 */
namespace Fenrorex.Mobile.Common.Services.Models
{
    /// <summary>
    /// Paging totals in the snake_case keys of the older gates.
    /// </summary>
    public class PageResponseOld : BaseResponse, IPaginationResponse
    {
        #region | Presentation Properties |

        private int? _results_number_all;
        private int? _results_number_page;
        private int? _results_page;
        private int? _results_limit;

        public int? results_number_all
        {
            get { return _results_number_all; }
            set { SetProperty(ref _results_number_all, value); }
        }

        public int? results_number_page
        {
            get { return _results_number_page; }
            set { SetProperty(ref _results_number_page, value); }
        }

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

/*
 * Adds four nullable paging values to BaseResponse, so a paged reply carries both its totals and
 * the errors block. A value the reply does not contain stays null rather than 0, so callers can
 * tell a missing total from a zero one. Each setter notifies only when the value changes.
 */
namespace Fenrorex.Mobile.Common.Services.Models
{
    /// <summary>
    /// Paging totals sent with one page of results; resultsNumberPage is the number of pages.
    /// </summary>
    public class PageResponse : BaseResponse
    {
        #region | Presentation Properties |

        private int? _resultsNumberAll;
        private int? _resultsNumberPage;
        private int? _resultsPage;
        private int? _resultsLimit;

        public int? resultsNumberAll
        {
            get { return _resultsNumberAll; }
            set { SetProperty(ref _resultsNumberAll, value); }
        }

        public int? resultsNumberPage
        {
            get { return _resultsNumberPage; }
            set { SetProperty(ref _resultsNumberPage, value); }
        }

        public int? resultsPage
        {
            get { return _resultsPage; }
            set { SetProperty(ref _resultsPage, value); }
        }

        public int? resultsLimit
        {
            get { return _resultsLimit; }
            set { SetProperty(ref _resultsLimit, value); }
        }

        #endregion
    }
}

using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models
{
    /// <summary>
    /// Paging inputs of the params block; resultsPage is zero-based and unset values are left out.
    /// </summary>
    public class PageParams : Observable
    {
        #region | Presentation Properties |

        private int? _resultsPage;
        private int? _resultsLimit;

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

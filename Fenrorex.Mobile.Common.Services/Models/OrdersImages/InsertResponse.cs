/*
 * Image upload response: the inherited response fields plus a results object with per-image
 * outcomes.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.OrdersImages
{
    public class InsertResponse : BaseResponse
    {
        private InsertResults _results;

        public InsertResults results
        {
            get { return _results; }
            set { SetProperty(ref _results, value); }
        }
    }
}

/*
 * Image delete response: the inherited response fields plus a results object listing per-image
 * outcomes.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.OrdersImages
{
    public class DeleteResponse : BaseResponse
    {
        private DeleteResults _results;

        public DeleteResults results
        {
            get { return _results; }
            set { SetProperty(ref _results, value); }
        }
    }
}

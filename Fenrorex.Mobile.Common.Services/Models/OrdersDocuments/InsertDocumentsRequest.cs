/*
 * Document insert request envelope: the inherited request fields plus @params holding the
 * documents, where the @ only escapes the keyword params.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.OrdersDocuments
{
    public class InsertDocumentsRequest : BaseRequest
    {
        private InsertDocumentsParams _params;

        public InsertDocumentsParams @params
        {
            get { return _params; }
            set { SetProperty(ref _params, value); }
        }
    }
}

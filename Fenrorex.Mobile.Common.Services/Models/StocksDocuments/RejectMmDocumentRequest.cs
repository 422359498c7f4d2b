/*
 * Request to reject one MM document, identified only by id under the params field.
 * RejectMmDocumentResponse adds nothing to BaseResponse.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.StocksDocuments
{
    public class RejectMmDocumentRequest : BaseRequest
    {
        private RejectMmDocumentParams _params;
        public RejectMmDocumentParams @params { get => _params; set => SetProperty(ref _params, value); }
    }

    public class RejectMmDocumentParams : Observable
    {
        /// <summary>
        /// The id is non-nullable, so an id that was never set holds 0.
        /// </summary>
        private int _id;
        public int id { get => _id; set => SetProperty(ref _id, value); }
    }

    public class RejectMmDocumentResponse : BaseResponse
	{
    }
}

/*
 * Request wrapper that carries a GetOpenedDocumentsParams object in its params property, following
 * the same BaseRequest pattern as the other document calls.
 */
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.StocksDocuments
{
	public class GetOpenedDocumentsRequest : BaseRequest
	{
        #region | Presentation Properties |

        private GetOpenedDocumentsParams _params;

		public GetOpenedDocumentsParams @params
		{
			get { return _params; }
			set { SetProperty(ref _params, value); }
		}

        #endregion
    }
}

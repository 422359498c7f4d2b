/*
 * Request wrapper whose params property holds the supplier GetParams, following the same
 * BaseRequest pattern as the document calls.
 */
namespace Fenrorex.Mobile.Common.Services.Models.Suppliers
{
    public class GetRequest : BaseRequest
	{
        #region | Presentation Properties |

        private GetParams _params;

        public GetParams @params
		{
			get { return _params; }
			set { SetProperty(ref _params, value); }
		}

        #endregion
    }
}

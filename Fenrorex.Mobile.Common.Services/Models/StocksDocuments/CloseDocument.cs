/*
 * Request and response models for a call that names one document by its type and id; the response
 * adds nothing to BaseResponse.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;
using Newtonsoft.Json;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments;

namespace Fenrorex.Mobile.Common.Services.Models.StocksDocuments
{
	public class CloseDocumentRequest : BaseRequest
	{
		#region | Members |

		private CloseDocumentParams _params;

		#endregion

		#region | Presentation Properties |

		public CloseDocumentParams @params
		{
			get { return _params; }
			set { SetProperty(ref _params, value); }
		}

		#endregion
	}

	public class CloseDocumentParams : Observable
	{
		#region | Members |

		/// <summary>
		/// Both fields are non-nullable, so they can never be null; if unset they hold
		/// default(StockDocumentTypes) and 0.
		/// </summary>
		private StockDocumentTypes _type;
		private int _id;

		#endregion

		#region | Presentation Properties |

		/// <summary>
		/// Uses the same StockDocumentTypesJsonConverter as the other document models, so every one
		/// of them encodes the type the same way.
		/// </summary>
		[JsonConverter(typeof(StockDocumentTypesJsonConverter))]
		public StockDocumentTypes type
		{
			get { return _type; }
			set { SetProperty(ref _type, value); }
		}

		public int id
		{
			get { return _id; }
			set { SetProperty(ref _id, value); }
		}

		#endregion
	}

	public class CloseDocumentResponse : BaseResponse
	{
	}
}

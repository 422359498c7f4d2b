/*
 * Request and response models for a call that sends a single integer id: AcceptMmDocumentRequest
 * carries an AcceptMmDocumentParams in its params property, and AcceptMmDocumentResponse adds
 * nothing to BaseResponse.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.StocksDocuments
{
	public class AcceptMmDocumentRequest : BaseRequest
	{
		#region | Members |

		private AcceptMmDocumentParams _params;

		#endregion

		#region | Presentation Properties |

		public AcceptMmDocumentParams @params
		{
			get { return _params; }
			set { SetProperty(ref _params, value); }
		}

		#endregion
	}

	public class AcceptMmDocumentParams : Observable
	{
		#region | Members |

		/// <summary>
		/// The id is a non-nullable int, so an unset id holds 0, not null.
		/// </summary>
		private int _id;

		#endregion

		#region | Presentation Properties |

		public int id
		{
			get { return _id; }
			set { SetProperty(ref _id, value); }
		}

		#endregion
	}

	public class AcceptMmDocumentResponse : BaseResponse
	{
	}
}

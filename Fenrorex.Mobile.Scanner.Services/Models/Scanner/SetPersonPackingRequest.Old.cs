/*
 * Request model for SetPersonPacking: a BaseRequestOld whose @params holds an Observable with only
 * an order id.
 */
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
	public class SetPersonPackingRequest : BaseRequestOld
	{
		#region Public properties

		private SetPersonPackingParams _params;
		/// <summary>
		/// The @ is needed because params is a C# keyword; the member's name is params.
		/// </summary>
		public SetPersonPackingParams @params { get { return _params; } set { SetProperty(ref _params, value); } }

		#endregion
	}

	public class SetPersonPackingParams : Observable
	{
		#region Public properties

		private int _order_id;
		public int order_id { get { return _order_id; } set { SetProperty(ref _order_id, value); } }
		#endregion
	}
}

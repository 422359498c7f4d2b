using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
	/// <summary>
	/// Changes one order's status for the given user; goes through SetOrderStatus.
	/// </summary>
	public class SetOrderStatusRequest : BaseRequestOld
	{
		#region Public properties

		private SetOrderStatusParams _params;
		public SetOrderStatusParams @params { get { return _params; } set { SetProperty(ref _params, value); } }

		#endregion
	}

	public class SetOrderStatusParams : Observable
	{
		#region Public properties

		private int _order_id;
		public int order_id { get { return _order_id; } set { SetProperty(ref _order_id, value); } }

		private SetOrderStatuses _status;
		[JsonConverter(typeof(SetOrderStatusJsonConverter))]
		public SetOrderStatuses status { get { return _status; } set { SetProperty(ref _status, value); } }

		private string _user_login;
		public string user_login { get { return _user_login; } set { SetProperty(ref _user_login, value); } }

		#endregion
	}

	public enum SetOrderStatuses
	{
		unpacked,
		@new,
		ready,
		finished,
		packed,
		packed_ready,
		on_order,
		missing,
		canceled,
		payment_waiting,
		delivery_waiting,
		suspended,
		lost,
		@false
	}

	public class SetOrderStatusJsonConverter : EnumJsonConverter<SetOrderStatuses>
	{
	}
}

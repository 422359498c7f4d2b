using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
	/// <summary>
	/// Verifies an order using login plus password or fast_id; user_pass is sent as given.
	/// </summary>
	public class SetOrderVerificationRequest : BaseRequestOld
	{
		#region Public properties

		private SetOrderVerificationParams _params;
		public SetOrderVerificationParams @params { get { return _params; } set { SetProperty(ref _params, value); } }

		#endregion
	}

	public class SetOrderVerificationParams : Observable
	{
		#region Public properties

		private int _order_id;
		public int order_id { get { return _order_id; } set { SetProperty(ref _order_id, value); } }

		private string _user_login;
		public string user_login { get { return _user_login; } set { SetProperty(ref _user_login, value); } }

		private string _user_pass;
		public string user_pass { get { return _user_pass; } set { SetProperty(ref _user_pass, value); } }

		private string _fast_id;
		public string fast_id { get { return _fast_id; } set { SetProperty(ref _fast_id, value); } }

		private SetOrderVerificationVerifyTypes _verify_type;
		/// <summary>
		/// Serialized as scan, button or mixed by name.
		/// </summary>
		[JsonConverter(typeof(SetOrderVerificationVerifyTypeJsonConverter))]
		public SetOrderVerificationVerifyTypes verify_type { get { return _verify_type; } set { SetProperty(ref _verify_type, value); } }

		#endregion
	}

	public enum SetOrderVerificationVerifyTypes
	{
		scan,
		button,
		mixed
	}

	public class SetOrderVerificationVerifyTypeJsonConverter : EnumJsonConverter<SetOrderVerificationVerifyTypes>
	{
	}
}

/*
 * Request model for SetReturnVerification, wrapping a return id and the user's login and pass in
 * @params.
 */
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
	public class SetReturnVerificationRequest : BaseRequestOld
	{
		#region Public properties

		private SetReturnVerificationParams _params;
		public SetReturnVerificationParams @params { get { return _params; } set { SetProperty(ref _params, value); } }

		#endregion
	}

	public class SetReturnVerificationParams : Observable
	{
		#region Public properties

		private int _returns_id;
		/// <summary>
		/// Spelled returns_id, with the plural. As an int, it is 0 when never set.
		/// </summary>
		public int returns_id { get { return _returns_id; } set { SetProperty(ref _returns_id, value); } }

		private string _user_login;
		public string user_login { get { return _user_login; } set { SetProperty(ref _user_login, value); } }

		/// <summary>
		/// A plain string property with no converter attribute, handled like user_login.
		/// </summary>
		private string _user_pass;
		public string user_pass { get { return _user_pass; } set { SetProperty(ref _user_pass, value); } }

		#endregion
	}
}

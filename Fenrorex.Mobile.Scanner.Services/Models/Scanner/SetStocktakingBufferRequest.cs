/*
 * Request model for SetStocktakingBuffer. Its @params names the stocktaking, user and device, the
 * operation to apply, and a list of package ids. The operation is a clear/confirm enum defined
 * here together with an empty EnumJsonConverter subclass. The attribute on operation makes
 * Newtonsoft use that converter for this property.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models;
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Json;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
	public class SetStocktakingBufferRequest : BaseRequestOld
	{
		#region Public properties

		private SetStocktakingBufferParams _params;
		public SetStocktakingBufferParams @params { get { return _params; } set { SetProperty(ref _params, value); } }

		#endregion
	}

	public class SetStocktakingBufferParams : Observable
	{
		#region Public properties

		private int _stocktaking_id;
		public int stocktaking_id { get { return _stocktaking_id; } set { SetProperty(ref _stocktaking_id, value); } }

		private string _user_login;
		public string user_login { get { return _user_login; } set { SetProperty(ref _user_login, value); } }

		private string _device_id;
		public string device_id { get { return _device_id; } set { SetProperty(ref _device_id, value); } }

		private SetStocktakingBufferOperationType _operation;
		[JsonConverter(typeof(SetStocktakingBufferOperationTypeJsonConverter))]
		public SetStocktakingBufferOperationType operation { get { return _operation; } set { SetProperty(ref _operation, value); } }

		/// <summary>
		/// A list of ints, so one request can cover several packages.
		/// </summary>
		private List<int> _packages_ids;
		public List<int> packages_ids { get { return _packages_ids; } set { SetProperty(ref _packages_ids, value); } }

		#endregion
	}

	public enum SetStocktakingBufferOperationType
	{
		clear,
		confirm
	}

	public class SetStocktakingBufferOperationTypeJsonConverter : EnumJsonConverter<SetStocktakingBufferOperationType>
	{
	}
}

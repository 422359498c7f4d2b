/*
 * Request model for SetStocktakingProducts. Its @params names the stocktaking, user, device and a
 * single package id, and carries a list of StocktakingProduct lines. Each line holds an optional
 * product id, a size, a decimal quantity, a code, an optional creation date written through
 * DateTimeJsonConverter, and an added flag. The same line type comes back in the response's
 * results.
 */
using System;
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models;
using Newtonsoft.Json;
using Fenrorex.Mobile.Common.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
	public class SetStocktakingProductsRequest : BaseRequestOld
	{
		#region Public	properties

		private SetStocktakingProductsParams _params;
		public SetStocktakingProductsParams @params { get { return _params; } set { SetProperty(ref _params, value); } }

		#endregion
	}

	public class SetStocktakingProductsParams : Observable
	{
		#region Public properties

		private int _stocktaking_id;
		public int stocktaking_id { get { return _stocktaking_id; } set { SetProperty(ref _stocktaking_id, value); } }

		private string _user_login;
		public string user_login { get { return _user_login; } set { SetProperty(ref _user_login, value); } }

		private string _device_id;
		public string device_id { get { return _device_id; } set { SetProperty(ref _device_id, value); } }

		private List<StocktakingProduct> _products;
		public List<StocktakingProduct> products { get { return _products; } set { SetProperty(ref _products, value); } }

		private int _package_id;
		/// <summary>
		/// Takes one package id per request, while the buffer request takes a list.
		/// </summary>
		public int package_id { get { return _package_id; } set { SetProperty(ref _package_id, value); } }

		#endregion
	}

	public class StocktakingProduct : Observable
	{
		#region Public properties

		/// <summary>
		/// Nullable, so a line can carry a code with no product id.
		/// </summary>
		private int? _id;
		public int? id { get { return _id; } set { SetProperty(ref _id, value); } }

		private string _size_id;
		public string size_id { get { return _size_id; } set { SetProperty(ref _size_id, value); } }

		private decimal _quantity;
		public decimal quantity { get { return _quantity; } set { SetProperty(ref _quantity, value); } }

		private string _code;
		public string code { get { return _code; } set { SetProperty(ref _code, value); } }

		private DateTime? _creation_date;
		/// <summary>
		/// Newtonsoft applies DateTimeJsonConverter to this property only; the other properties get
		/// default handling.
		/// </summary>
		[JsonConverter(typeof(DateTimeJsonConverter))]
		public DateTime? creation_date { get { return _creation_date; } set { SetProperty(ref _creation_date, value); } }

		/// <summary>
		/// Not nullable here, so it is false unless set, while DeliveryProduct.added is bool?.
		/// </summary>
		private bool _added;
		public bool added { get { return _added; } set { SetProperty(ref _added, value); } }

		#endregion
	}
}

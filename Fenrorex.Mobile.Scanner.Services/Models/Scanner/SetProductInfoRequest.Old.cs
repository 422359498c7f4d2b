/*
 * Builds the SetProductInfo request as three nested Observable layers. The BaseRequestOld carries
 * @params, which holds the user login, device id, an integer location change mode and a list of
 * products. Each product gives its id, size, fraction flag, codes, categories, stock id and
 * location. Every property stores to a private field through SetProperty.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner.Common;
using Newtonsoft.Json;
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Services.Models.Products;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
	public class SetProductInfoRequest : BaseRequestOld
	{
		#region Public	properties

		private SetProductInfoParams _params;
		public SetProductInfoParams @params { get { return _params; } set { SetProperty(ref _params, value); } }

		#endregion
	}

	public class SetProductInfoParams : Observable
	{
		#region Public properties

		private string _user_login;
		public string user_login { get { return _user_login; } set { SetProperty(ref _user_login, value); } }

		private string _device_id;
		public string device_id { get { return _device_id; } set { SetProperty(ref _device_id, value); } }

		private int _location_change_mode;
		/// <summary>
		/// A plain int. No enum or converter in this file limits which values it takes.
		/// </summary>
		public int location_change_mode { get { return _location_change_mode; } set { SetProperty(ref _location_change_mode, value); } }

		private List<SetProductInfoProduct> _products;
		public List<SetProductInfoProduct> products { get { return _products; } set { SetProperty(ref _products, value); } }

		#endregion
	}

	public class SetProductInfoProduct : Observable
	{
		#region Public properties

		private int _id;
		public int id { get { return _id; } set { SetProperty(ref _id, value); } }

		private string _size_id;
		public string size_id { get { return _size_id; } set { SetProperty(ref _size_id, value); } }

		private bool _unit_fraction;
		/// <summary>
		/// Same name and type as unit_fraction in IGetProduct.
		/// </summary>
		public bool unit_fraction { get { return _unit_fraction; } set { SetProperty(ref _unit_fraction, value); } }

		private List<string> _codes;
		/// <summary>
		/// A product can carry several codes, like the codes list in IGetProduct.
		/// </summary>
		public List<string> codes { get { return _codes; } set { SetProperty(ref _codes, value); } }

		private List<int> _categories;
		/// <summary>
		/// Categories are given as integer ids, and a product can list more than one.
		/// </summary>
		public List<int> categories { get { return _categories; } set { SetProperty(ref _categories, value); } }

		private string _stock_id;
		public string stock_id { get { return _stock_id; } set { SetProperty(ref _stock_id, value); } }

		private string _location;
		public string location { get { return _location; } set { SetProperty(ref _location, value); } }

		#endregion
	}
}

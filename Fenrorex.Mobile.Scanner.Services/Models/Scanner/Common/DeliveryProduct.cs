/*
 * Observable model of one delivery product line, with each property stored in a private field and
 * assigned through SetProperty.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner.Common
{
	public class DeliveryProduct : Observable
	{
		#region Public properties

		private int _id;
		public int id { get { return _id; } set { SetProperty(ref _id, value); } }

		private string _size_id;
		public string size_id { get { return _size_id; } set { SetProperty(ref _size_id, value); } }

		/// <summary>
		/// Decimal rather than int, so fractional quantities fit.
		/// </summary>
		private decimal _quantity;
		public decimal quantity { get { return _quantity; } set { SetProperty(ref _quantity, value); } }

		private string _code;
		public string code { get { return _code; } set { SetProperty(ref _code, value); } }

		/// <summary>
		/// Nullable, so added can be true, false or unset. StocktakingProduct uses a plain bool for
		/// the same name.
		/// </summary>
		private bool? _added;
		public bool? added { get { return _added; } set { SetProperty(ref _added, value); } }

		#endregion
	}
}

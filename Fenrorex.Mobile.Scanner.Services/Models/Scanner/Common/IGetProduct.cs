/*
 * Declares the product shape read by scanner code, extending IProductCodeFenrorex, plus the three
 * serial number modes.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Services.Models.Products;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner.Common
{
	public interface IGetProduct : IProductCodeFenrorex
	{
		int id { get; set; }
		string name { get; set; }
		decimal quantity { get; set; }
		/// <summary>
		/// aside and stock_id have getters only, so code holding the interface can read them but
		/// not assign them.
		/// </summary>
		decimal aside { get; }
		string stock_id { get; }
		bool unit_fraction { get; set; }
		List<string> codes { get; set; }
		string size_id { get; set; }
		SerialNumberStatuses serial_number_config { get; set; }
		List<string> serial_numbers { get; set; }
	}

	public enum SerialNumberStatuses
	{
		optional,
		na,
		required
	}
}

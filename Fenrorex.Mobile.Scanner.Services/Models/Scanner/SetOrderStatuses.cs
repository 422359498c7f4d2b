/*
 * Lists order status values, along with an empty EnumJsonConverter subclass for them.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
	public enum SetOrderStatuses
	{
		unpacked,
		/// <summary>
		/// The @ prefix lets the C# keywords new and false serve as member names; the identifiers
		/// themselves are new and false.
		/// </summary>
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

/*
 * Defines the three verification modes (scan, button and mixed) and an empty EnumJsonConverter
 * subclass for them.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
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

// Stand-in for the Android head (no Android here): the device language is the user's UI culture.
using System.Globalization;
using Fenrorex.Mobile.Common.Localize;

namespace Fenrorex.Mobile.Scanner.Host.Platform
{
	public class Locale : ILocale
	{
		public CultureInfo GetCurrentCultureInfo() => CultureInfo.CurrentUICulture;
	}
}

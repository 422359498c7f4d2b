/*
 * Reports the platform's current culture as a CultureInfo.
 */
using System.Globalization;

namespace Fenrorex.Mobile.Common.Localize
{
    public interface ILocale
    {
        CultureInfo GetCurrentCultureInfo();
    }
}

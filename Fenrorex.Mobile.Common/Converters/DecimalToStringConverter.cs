/*
 * Shows a number with at most six decimals and no trailing zeros, rounding beyond that (1.23456789
 * gives 1.234568); text that fails to parse back, null included, gives 0.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Common.Converters
{
    /// <summary>
    /// Number as text without trailing zeros (5.000 shows as 5, 2.50 as 2.5).
    /// </summary>
    public class DecimalToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? string.Empty : System.Convert.ToDecimal(value, culture).ToString("0.######", culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return decimal.TryParse(value as string, NumberStyles.Number, culture, out var number) ? number : 0m;
        }
    }
}

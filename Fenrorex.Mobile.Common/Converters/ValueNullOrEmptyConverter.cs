/*
 * Shows a dash for a missing or empty value and maps the dash back to null.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Common.Converters
{
    /// <summary>
    /// The text itself, or "-" when it is null or empty.
    /// </summary>
    public class ValueNullOrEmptyConverter : IValueConverter
    {
        private const string Empty = "-";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value?.ToString();
            return string.IsNullOrEmpty(text) ? Empty : text;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the exact string "-" maps to null; any other value, of any type, is returned
            // unchanged.
            return Empty.Equals(value) ? null : value;
        }
    }
}

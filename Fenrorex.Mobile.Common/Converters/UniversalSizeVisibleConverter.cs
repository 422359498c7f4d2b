using System;
using System.Globalization;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Common.Converters
{
    /// <summary>
    /// Hides the size of a product that has only the universal size ("uniw").
    /// </summary>
    public class UniversalSizeVisibleConverter : IValueConverter
    {
        private const string UniversalSize = "uniw";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !string.Equals(value?.ToString(), UniversalSize, StringComparison.OrdinalIgnoreCase);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

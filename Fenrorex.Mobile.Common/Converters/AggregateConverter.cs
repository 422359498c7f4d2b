/*
 * Chains value converters given as XAML content: Convert runs them in list order, ConvertBack in
 * reverse, and every step gets the same target type, parameter and culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Common.Converters
{
    /// <summary>
    /// Applies its converters one after the other, each to the result of the one before.
    /// </summary>
    [ContentProperty(nameof(Converters))]
    public class AggregateConverter : IValueConverter
    {
        public List<IValueConverter> Converters { get; } = new List<IValueConverter>();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // With no converters the value comes back unchanged.
            return Converters.Aggregate(value, (current, converter) => converter.Convert(current, targetType, parameter, culture));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Enumerable.Reverse gives a reversed sequence, while List.Reverse would flip the
            // shared list in place and change the order of the next Convert.
            return Enumerable.Reverse(Converters).Aggregate(value, (current, converter) => converter.ConvertBack(current, targetType, parameter, culture));
        }
    }
}

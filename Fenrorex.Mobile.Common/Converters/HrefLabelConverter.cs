/*
 * Splits each input span at anchor tags into plain spans and underlined link spans, in source
 * order. The inner text of a link keeps its markup, so a following BoldLabelConverter can still
 * bold or clear it.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Common.Converters
{
    /// <summary>
    /// Text (or formatted text) whose links &lt;a href="..."&gt;text&lt;/a&gt; become underlined
    /// spans that open the address when tapped. Other markup is left for the next converter.
    /// </summary>
    public class HrefLabelConverter : IValueConverter
    {
        /// <summary>
        /// Group 1 is the quoted href value and group 2 the inner text; the lazy .*? with
        /// Singleline stops at the first closing tag, even across lines.
        /// </summary>
        private static readonly Regex link = new Regex(@"<a\s[^>]*?href\s*=\s*[""']([^""']*)[""'][^>]*>(.*?)</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var result = new FormattedString();
            foreach (var span in BoldLabelConverter.ToSpans(value))
            {
                var start = 0;
                foreach (Match match in link.Matches(span.Text ?? string.Empty))
                {
                    // This is the text between the end of the previous link and this match;
                    // AddText drops it when it is empty, as between two adjacent links.
                    AddText(result, span.Text.Substring(start, match.Index - start));
                    result.Spans.Add(LinkSpan(match.Groups[2].Value, match.Groups[1].Value));
                    start = match.Index + match.Length;
                }
                // This is the tail after the last link, or the whole text when there is no link; a
                // null text adds no span.
                AddText(result, span.Text?.Substring(start));
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private static void AddText(FormattedString result, string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                result.Spans.Add(new Span { Text = text });
            }
        }

        private static Span LinkSpan(string text, string address)
        {
            var span = new Span { Text = text, TextDecorations = TextDecorations.Underline };
            // Only absolute addresses get a command, so href="page" gives an underlined span that
            // does nothing when tapped.
            if (Uri.TryCreate(address, UriKind.Absolute, out var uri))
            {
                span.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(async () => await Launcher.OpenAsync(uri)) });
            }
            return span;
        }
    }
}

/*
 * Builds a FormattedString from plain or formatted text by splitting each span at bold tags and
 * clearing other markup with ClearTextConverter.ClearText. Each non-empty piece becomes its own
 * span. Bold state carries across input spans, so a tag opened in one span stays open in the next
 * until it is closed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Common.Converters
{
    /// <summary>
    /// Text (or formatted text) with &lt;b&gt;...&lt;/b&gt; as formatted text whose marked parts
    /// are bold; other markup is cleared. A Label given as the parameter lends its font and colour.
    /// </summary>
    public class BoldLabelConverter : IValueConverter
    {
        /// <summary>
        /// The capturing group makes Regex.Split keep the tags as parts: "a &lt;b&gt;x&lt;/b&gt;"
        /// splits into "a ", "&lt;b&gt;", "x", "&lt;/b&gt;" and an empty tail.
        /// </summary>
        private static readonly Regex boldTag = new Regex(@"(</?(?:b|strong)\s*>)", RegexOptions.IgnoreCase);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var label = parameter as Label;
            var bold = false;
            var result = new FormattedString();
            foreach (var span in ToSpans(value))
            {
                foreach (var part in boldTag.Split(span.Text ?? string.Empty))
                {
                    if (boldTag.IsMatch(part))
                    {
                        // Any closing tag ends bold, whether b or strong, so nesting is not
                        // counted.
                        bold = !part.StartsWith("</");
                        continue;
                    }

                    var text = ClearTextConverter.ClearText(part);
                    // Parts that clear to nothing, such as the empty tail after a closing tag, add
                    // no span; whitespace-only parts are kept.
                    if (text.Length == 0)
                    {
                        continue;
                    }

                    var piece = new Span
                    {
                        Text = text,
                        TextDecorations = span.TextDecorations,
                        FontAttributes = bold ? FontAttributes.Bold : span.FontAttributes,
                    };
                    if (label != null)
                    {
                        piece.FontSize = label.FontSize;
                        piece.FontFamily = label.FontFamily;
                        piece.TextColor = label.TextColor;
                    }
                    foreach (var tap in span.GestureRecognizers.OfType<TapGestureRecognizer>())
                    {
                        // Each piece gets a new recognizer that shares the command, so every piece
                        // of a split link stays tappable.
                        piece.GestureRecognizers.Add(new TapGestureRecognizer { Command = tap.Command });
                    }
                    result.Spans.Add(piece);
                }
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The spans of formatted text, or one span holding a plain text.
        /// </summary>
        internal static IEnumerable<Span> ToSpans(object value)
        {
            return value is FormattedString formatted ? formatted.Spans.ToList() : new List<Span> { new Span { Text = value?.ToString() } };
        }
    }
}

/*
 * Limits an Entry to digits and decimal separators by rewriting its text on every change. Text
 * containing any other character reverts to the previous value, and blank text becomes empty.
 * Valid text keeps only its last separator, which is written as the current culture's decimal
 * separator.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Fenrorex.Mobile.Common.Localize;

namespace Fenrorex.Mobile.Common.Behaviors
{
    public class NumericValidationBehavior : Behavior<Entry>
    {
        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        private static void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            // Whitespace-only input is cleared rather than validated.
            if (!string.IsNullOrWhiteSpace(args.NewTextValue))
            {
                var isValidText = args.NewTextValue.ToCharArray()
                    .All(x =>
                    {
                        // '.' and ',' are accepted whatever the culture, along with the culture's
                        // own separator.
                        return char.IsDigit(x) || x == ',' || x == '.' ||
                               x.ToString() == Loc.CurentCulture.NumberFormat.NumberDecimalSeparator;
                    });

                if (isValidText)
                {
                    var separators = new string[] { ".", ",", Loc.CurentCulture.NumberFormat.NumberDecimalSeparator };
                    var lastSplit = args.NewTextValue.Split(separators, StringSplitOptions.None);
                    var result = string.Empty;

                    // With a culture separator of ",", "1.2.3" splits into "1", "2" and "3", and
                    // only the last piece gets the prefix, giving "12,3". A trailing "12." gives
                    // "12,".
                    if (lastSplit.Count() > 1)
                    {
                        for (int i = 0; i < lastSplit.Count(); i++)
                        {
                            if (i == lastSplit.Count() - 1)
                            {
                                lastSplit[i] = Loc.CurentCulture.NumberFormat.NumberDecimalSeparator + lastSplit[i];
                            }
                            result += lastSplit[i];
                        }
                        ((Entry)sender).Text = result;
                    }
                    else
                        ((Entry)sender).Text = lastSplit.LastOrDefault();
                }
                else
                {
                    ((Entry)sender).Text = args.OldTextValue ?? string.Empty;
                }
            }
            else
            {
                ((Entry)sender).Text = string.Empty;
            }
        }
    }
}

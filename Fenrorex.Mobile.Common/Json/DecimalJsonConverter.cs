/*
 * Reads decimals from numeric tokens or numeric strings in the invariant culture and writes them
 * as JSON numbers.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Common.Json
{
    /// <summary>
    /// Decimal read from a JSON number or a string ("12.5" or "12,5"); empty gives 0. Written as
    /// a number.
    /// </summary>
    public class DecimalJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(decimal);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Integer || reader.TokenType == JsonToken.Float)
            {
                return Convert.ToDecimal(reader.Value, CultureInfo.InvariantCulture);
            }

            // The comma becomes a dot, so "12,5" reads as 12.5, but "1,234.5" becomes "1.234.5"
            // and fails. A failed parse leaves result at 0. The Float style allows a sign and an
            // exponent but no group separators.
            decimal.TryParse((reader.Value as string)?.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var result);
            reader.Skip();
            return result;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(Convert.ToDecimal(value, CultureInfo.InvariantCulture));
        }
    }
}

/*
 * Converts DateTime and DateTime? to and from "yyyy-MM-dd HH:mm:ss" text. Zero, empty or
 * unparsable dates read as no date.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Common.Json
{
    /// <summary>
    /// Date in the panel's form "yyyy-MM-dd HH:mm:ss". Reading also takes "yyyy-MM-dd" and ISO
    /// dates; an empty or zero date gives null for DateTime?, else DateTime.MinValue.
    /// </summary>
    public class DateTimeJsonConverter : JsonConverter
    {
        const string Format = "yyyy-MM-dd HH:mm:ss";

        static readonly string[] formats = { Format, "yyyy-MM-dd" };

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(DateTime) || objectType == typeof(DateTime?);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // The reader may already have parsed the string into a DateTime, depending on its date
            // handling.
            if (reader.Value is DateTime date)
            {
                return date;
            }

            var text = reader.Value as string;
            // The "0000" prefix marks an all-zero date and is rejected before parsing. The exact
            // formats are tried first, then a general invariant parse for other forms such as ISO
            // with a T.
            if (!string.IsNullOrEmpty(text) && !text.StartsWith("0000")
                && (DateTime.TryParseExact(text, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
                    || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)))
            {
                return date;
            }

            reader.Skip();
            // A JSON null, an object or array, and any text that fails to parse all end here.
            return objectType == typeof(DateTime?) ? null : (object)DateTime.MinValue;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteValue(((DateTime)value).ToString(Format, CultureInfo.InvariantCulture));
        }
    }
}

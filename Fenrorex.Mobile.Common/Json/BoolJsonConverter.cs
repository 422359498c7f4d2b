/*
 * Reads flags that arrive as JSON booleans, numbers or yes/no strings, and writes them as plain
 * booleans.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Common.Json
{
    /// <summary>
    /// Flag read from true/false, "y"/"n", "yes"/"no", "true"/"false", 1/0 or "1"/"0"; anything
    /// else is false. Written as a JSON boolean.
    /// </summary>
    public class BoolJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(bool);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.Value is bool flag)
            {
                return flag;
            }

            // Numbers and strings are compared by their trimmed, lower-cased invariant text, so "
            // YES " and 1 give true while 2 or "x" give false.
            var text = Convert.ToString(reader.Value, CultureInfo.InvariantCulture)?.Trim().ToLowerInvariant();
            // Skip moves past a whole object or array, so such a value reads as false.
            reader.Skip();
            return text == "y" || text == "yes" || text == "true" || text == "1";
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(Convert.ToBoolean(value));
        }
    }
}

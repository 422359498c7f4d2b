using System;
using System.Globalization;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Common.Json
{
    /// <summary>
    /// Text read from any plain JSON value (a number or flag becomes its text); null stays null.
    /// </summary>
    public class StringJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(string);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var text = reader.Value is bool flag ? (flag ? "true" : "false") : Convert.ToString(reader.Value, CultureInfo.InvariantCulture);
            reader.Skip();
            return text;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value?.ToString());
        }
    }
}

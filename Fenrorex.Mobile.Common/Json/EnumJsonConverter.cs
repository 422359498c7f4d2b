using System;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Common.Json
{
    /// <summary>
    /// Enum as the name of its member, spelled as declared. Reading also takes numbers, booleans
    /// (a member named false/true) and any letter case; an empty or unknown value gives null for a
    /// nullable enum, else the default member.
    /// </summary>
    public class EnumJsonConverter<T> : JsonConverter where T : struct, Enum
    {
        public override bool CanConvert(Type objectType)
        {
            return (Nullable.GetUnderlyingType(objectType) ?? objectType) == typeof(T);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var empty = Nullable.GetUnderlyingType(objectType) != null ? null : (object)default(T);

            if (reader.TokenType == JsonToken.Integer)
            {
                return (T)Enum.ToObject(typeof(T), reader.Value);
            }

            var text = reader.Value is bool flag ? (flag ? "true" : "false") : reader.Value as string;
            if (string.IsNullOrEmpty(text))
            {
                reader.Skip();
                return empty;
            }

            if (Enum.TryParse(text, false, out T result) || Enum.TryParse(text, true, out result))
            {
                return result;
            }

            return empty;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteValue(Enum.GetName(value.GetType(), value) ?? value.ToString());
        }
    }
}

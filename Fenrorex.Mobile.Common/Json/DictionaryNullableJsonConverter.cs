using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Fenrorex.Mobile.Common.Json
{
    /// <summary>
    /// Dictionary read from a JSON object; an array gives its items keyed by index ("0", "1", ...),
    /// null, false, "" or any other plain value give an empty dictionary. Written as an object.
    /// </summary>
    public class DictionaryNullableJsonConverter<TKey, TValue> : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(Dictionary<TKey, TValue>).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                    return serializer.Deserialize<Dictionary<TKey, TValue>>(reader);
                case JsonToken.StartArray:
                    return JArray.Load(reader).Select((x, i) => new { x, i })
                        .ToDictionary(y => new JValue(y.i.ToString()).ToObject<TKey>(), y => y.x.ToObject<TValue>(serializer));
                default:
                    return new Dictionary<TKey, TValue>();
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }
    }
}

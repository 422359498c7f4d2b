using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Fenrorex.Mobile.Common.Json
{
    /// <summary>
    /// List read from a JSON array, or from an object (keyed by index) as the list of its values;
    /// null, false, "" or any other plain value give an empty list. Written as an array.
    /// </summary>
    public class ListNullableJsonConverter<T> : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(List<T>).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            switch (reader.TokenType)
            {
                case JsonToken.StartArray:
                    return serializer.Deserialize<List<T>>(reader) ?? new List<T>();
                case JsonToken.StartObject:
                    return JObject.Load(reader).Properties().Select(x => x.Value.ToObject<T>(serializer)).ToList();
                default:
                    return new List<T>();
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }
    }
}

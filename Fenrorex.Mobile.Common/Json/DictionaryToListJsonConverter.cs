namespace Fenrorex.Mobile.Common.Json
{
    /// <summary>
    /// List whose wire form is a dictionary keyed by TKey: the values are kept in their order and
    /// the keys dropped. An array is read as it is, any other value gives an empty list.
    /// </summary>
    public class DictionaryToListJsonConverter<TKey, TValue> : ListNullableJsonConverter<TValue>
    {
    }
}

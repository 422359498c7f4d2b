using System.Collections.Generic;

namespace Fenrorex.Mobile.Common.Dictionary
{
    /// <summary>
    /// Dictionary of settings values as they are stored and read back.
    /// </summary>
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}

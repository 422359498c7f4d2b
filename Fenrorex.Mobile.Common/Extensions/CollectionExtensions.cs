using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Fenrorex.Mobile.Common.Extensions
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Splits the items into pages of pageSize in their order; the last page holds the rest.
        /// </summary>
        public static IEnumerable<IEnumerable<T>> MakePage<T>(this IEnumerable<T> source, int pageSize)
        {
            var items = source.ToList();
            for (int i = 0; i < items.Count; i += pageSize)
            {
                yield return items.Skip(i).Take(pageSize).ToList();
            }
        }

        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }
    }
}

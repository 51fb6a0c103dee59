using System;
using System.Collections.Generic;

namespace GaugeBuilder.Helpers
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// The first element of each key, in the source order.
        /// </summary>
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            var seen = new HashSet<TKey>();
            foreach (var element in source)
            {
                if (seen.Add(keySelector(element)))
                    yield return element;
            }
        }
    }
}

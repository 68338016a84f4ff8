using System;
using System.Collections.Generic;

namespace Dialogs
{
    /// <summary>
    /// List helpers: a Fisher-Yates shuffle and an index lookup usable as an extension on arrays.
    /// </summary>
    static class ShuffleClass
    {
        static readonly Random random = new Random();

        /// <summary>
        /// Returns the items shuffled in a new list. A given seed always gives the same order;
        /// without one the order is random.
        /// </summary>
        public static List<T> ShuffleByFY<T>(this IEnumerable<T> items, int? seed = null)
        {
            Random generator = seed.HasValue ? new Random(seed.Value) : random;
            List<T> result = new List<T>(items);
            for (int i = result.Count - 1; i > 0; i--)
            {
                int j = generator.Next(i + 1);
                T item = result[i];
                result[i] = result[j];
                result[j] = item;
            }
            return result;
        }

        /// <summary>
        /// The position of the first item equal to value, or -1.
        /// </summary>
        public static int IndexOfThis<T>(this T[] items, T value)
        {
            return Array.IndexOf(items, value);
        }
    }
}

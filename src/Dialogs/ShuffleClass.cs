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
        /// Returns the items in a new list, shuffled from position start on; the items before it
        /// keep their places.
        /// </summary>
        public static List<T> ShuffleByFY<T>(this IEnumerable<T> items, int start = 0)
        {
            List<T> result = new List<T>(items);
            for (int i = result.Count - 1; i > start; i--)
            {
                int j = random.Next(start, i + 1);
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

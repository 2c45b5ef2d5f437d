using System;
using System.Collections.Generic;

namespace SMCoreContracts
{
    public static class EnumerableExtension
    {
        /// <summary>
        /// Runs action on each item in order, as List.ForEach does for a list.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
            {
                action(item);
            }
        }
    }
}

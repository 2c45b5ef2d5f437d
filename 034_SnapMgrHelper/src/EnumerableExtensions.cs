/*
 * Small extension helpers: joining a sequence into a delimited string, appending to a dictionary
 * of lists, and reading a required string from a Hashtable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace SnapMgrHelper
{
    public static class EnumerableExtensions
    {
        public static string AsDelimitedString<T>(this IEnumerable<T> collection, string delimiter)
        {
            if (collection == null) { return String.Empty; }
            if (delimiter == null) { delimiter = String.Empty; }

            StringBuilder stringBuilder = new StringBuilder();

            foreach (T obj in collection)
            {
                stringBuilder.Append(obj.ToString());
                stringBuilder.Append(delimiter);
            }

            if (stringBuilder.Length > 0)
            {
                // Every item is followed by the delimiter, so the trailing one is cut. For
                // example, [1, 2] with ", " builds "1, 2, " and returns "1, 2". An empty sequence
                // leaves the builder empty, so an empty string is returned.
                return stringBuilder.Remove(stringBuilder.Length - delimiter.Length, delimiter.Length).ToString();
            }
            return string.Empty;
        }

        public static void AddToDictionaryValueList<T1, T2>(this IDictionary<T1, List<T2>> dictionary, T1 key, T2 value)
        {
            bool foundList = false;
            List<T2> valueList = null;

            foundList = dictionary.TryGetValue(key, out valueList);
            // A missing key and a key mapped to null are handled the same way: a new list holding
            // the value is stored under the key.
            if (!foundList || valueList == null)
            {
                valueList = new List<T2>();
                valueList.Add(value);
                dictionary[key] = valueList;
            }
            else
            {
                valueList.Add(value);
            }
        }

        /// <summary>
        /// Gets a string value from a hashtable and ensures that the value
        /// is not null, empty, or has leading or trailing whitespace
        /// </summary>
        /// <param name="self">This hashtable</param>
        /// <param name="key">The key to look up</param>
        /// <returns>the found value</returns>
        public static string GetStringValue(this Hashtable self, string key)
        {
            // Hashtable returns null for an absent key, so a missing key throws ArgumentException
            // just as an empty value does.
            object rawValue = self[key];
            string value = rawValue == null ? null : rawValue.ToString();
            if (string.IsNullOrEmpty(value))
                throw new ArgumentException("Value cannot be null or empty");

            return value.Trim();
        }
    }
}

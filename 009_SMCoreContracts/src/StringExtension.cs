/*
 * Null-tolerant string helpers for case-insensitive search and for taking a substring.
 */
using System;

namespace SMCoreContracts
{
    public static class StringExtension
    {
        public static bool CaseInsensitiveContains(this string source, string compare)
        {
            if ((source == null) || (compare == null))
            {
                return false;
            }

            // An empty compare matches any non-null source, since IndexOf returns 0 for it.
            return (source.IndexOf(compare, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        public static string SafeSubstring(this string source, int startIndex)
        {
            if (String.IsNullOrEmpty(source))
            {
                return String.Empty;
            }
            // Out-of-range starts give an empty string instead of throwing: for "abc", 1 gives
            // "bc", while 3 or -1 give "".
            if ((startIndex < 0) || (startIndex > source.Length - 1))
            {
                return String.Empty;
            }
            return source.Substring(startIndex);
        }
    }
}

using System;
using System.Linq;

namespace SnapDrive.Pelnetia.Core.Host
{
    /// <summary>
    /// Writes a Fibre Channel world wide name as colon separated lower-case hex byte pairs, for
    /// example 20:00:00:25:b5:00:a0:1f.
    /// </summary>
    public static class FcpUtils
    {
        public static string GetWwn(byte[] wwn)
        {
            if (wwn == null)
            {
                return null;
            }
            return string.Join(":", wwn.Select(b => b.ToString("x2")));
        }

        /// <summary>
        /// Accepts the hex digits with or without separators (':' or '-').
        /// </summary>
        public static string GetWwn(string wwn)
        {
            if (string.IsNullOrEmpty(wwn))
            {
                return wwn;
            }
            string digits = new string(wwn.Where(c => c != ':' && c != '-' && !char.IsWhiteSpace(c)).ToArray()).ToLowerInvariant();
            if (digits.Length % 2 != 0)
            {
                return wwn;
            }
            return string.Join(":", Enumerable.Range(0, digits.Length / 2).Select(i => digits.Substring(i * 2, 2)));
        }
    }
}

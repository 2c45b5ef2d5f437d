namespace GaldaLor.SnapManager
{
    public static class StringExtensions
    {
        /// <summary>
        /// Position of the first occurrence of value, or -1 when it is absent.
        /// </summary>
        public static int FindIndex(this string source, char value)
        {
            return source.IndexOf(value);
        }
    }
}

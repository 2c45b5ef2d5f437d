namespace GaldaLor.SnapManager
{
    public static class Constants
    {
        /// <summary>
        /// The error code of a failed operation.
        /// </summary>
        public const int GENERIC_NEGATIVE_ONE = -1;
    }
}

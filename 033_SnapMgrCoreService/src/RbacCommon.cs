namespace SnapManager.Rbac.Common
{
    /// <summary>
    /// SDError values of SnapDrive's replies: 0 is success.
    /// </summary>
    public static class SDApiError
    {
        public const int Success = 0;
    }

    /// <summary>
    /// Error codes that the service sets in an SMResult.
    /// </summary>
    public static class SMErrorCode
    {
        public const int GenericError = -1;
    }
}

namespace SnapDrive.Resources
{
    /// <summary>
    /// Exit codes of the provisioning operations.
    /// </summary>
    public static class Messages
    {
        public const int PR_EXITCODE_SUCCESS = 0;
    }
}

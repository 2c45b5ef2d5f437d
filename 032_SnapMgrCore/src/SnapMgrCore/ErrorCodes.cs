namespace SnapMgrCore
{
    /// <summary>
    /// Result codes that the schedule job manager sets in an SMResult: 0 is success, as
    /// SMResult.Failed reads it.
    /// </summary>
    public enum ErrorCodes
    {
        FAILED = -1,
        SUCCESS = 0
    }
}

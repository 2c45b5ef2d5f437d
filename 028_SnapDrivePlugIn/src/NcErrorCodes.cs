namespace SnapDrivePlugIn
{
    /// <summary>
    /// Result codes of the plug-in's clone and restore responses.
    /// </summary>
    public enum NcErrorCodes
    {
        SUCCESS = 0
    }
}

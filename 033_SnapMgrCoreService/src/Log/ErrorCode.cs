namespace SnapManager.Log
{
    /// <summary>
    /// Result codes as SMResult carries them: OK is success.
    /// </summary>
    public enum ErrorCode
    {
        OK = 0
    }
}

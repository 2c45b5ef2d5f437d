namespace SnapDrive.Pelnetia.Common.Infrastructure
{
    /// <summary>
    /// Win32 error codes (winerror.h) that the file checks look at.
    /// </summary>
    public enum Win32ErrorCode
    {
        ERROR_SUCCESS = 0,
        ERROR_PATH_NOT_FOUND = 3,
        ERROR_ACCESS_DENIED = 5,
        ERROR_NO_MORE_FILES = 18,
        ERROR_PASSWORD_MUST_CHANGE = 1907
    }
}

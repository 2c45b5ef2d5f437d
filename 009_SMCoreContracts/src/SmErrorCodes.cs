namespace SMCoreContracts
{
    /// <summary>
    /// Error codes carried in SMResult._errorCode; 0 is success.
    /// </summary>
    public enum SmErrorCodes : uint
    {
        SmNoError = 0
    }
}

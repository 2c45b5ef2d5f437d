namespace SnapDrive.Client.PSModule
    {
    /// <summary>
    ///  Result state of a cmdlet operation.
    /// </summary>
    public enum OpState
        {
        /// <summary>
        /// Zero marks success, so a default OpState reads as Successful.
        /// </summary>
        Successful = 0,
        Failed,
        Partial,
        NotCompleted
        }
    }

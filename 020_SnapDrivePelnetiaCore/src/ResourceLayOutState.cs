namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    ///  stores SD disk state e.g. failure, partial failure etc 
    /// </summary>
    public enum ResourceLayOutState
    {
        /// <summary>
        /// Partial means some but not all disks succeeded.
        /// </summary>
        ok,
        error,
        partial,
    }
}

namespace SMCoreContracts
{
    /// <summary>
    /// Size is in the same unit as GetSupportedSizeResponse min and max, which bound valid values.
    /// </summary>
    public class ResizeDiskRequest
    {
        /// <summary>
        /// The identificaton of the disk the partition is on
        /// </summary>
        public Disk Disk { get; set; }
        /// <summary>
        /// The identification of the system partition.
        /// </summary>
        public Partition Partition { get; set; }
        /// <summary>
        /// The new size.
        /// </summary>
        public ulong Size { get; set; }
        /// <summary>
        /// The target Host on which the operation should be carried out.
        /// </summary>
        public string Host { get; set; }
    }
}

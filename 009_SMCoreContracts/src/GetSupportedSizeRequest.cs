namespace SMCoreContracts
{
    /// <summary>
    /// Query for the size range a partition can be resized to on Host.
    /// </summary>
    public class GetSupportedSizeRequest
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
        /// The target Host on which the operation should be carried out.
        /// </summary>
        public string Host { get; set; }
    }
}

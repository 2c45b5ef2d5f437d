/*
 * Identifies a LUN and a host for disk initialization, and the partition style to apply. All
 * members start at their defaults.
 */
namespace SMCoreContracts
{
    public class InitializeDiskRequest
    {
        public Lun Lun { get; set; }

        public string Host { get; set; }

        public PartitionStyle PartitionStyle { get; set; }

        public InitializeDiskRequest()
        {
        }
    }
}

/*
 * Names, by serial number, the disk to take offline. That is its only field, and the parameterless
 * constructor leaves it null.
 */
namespace SMCoreContracts
{
    public class OfflineDiskRequest
    {
        #region OfflineDisk request properties

        public string DiskSerialNumber { get; set; }

        #endregion OfflineDisk request properties

        public OfflineDiskRequest()
        {
        }

        public OfflineDiskRequest(string serialNumber)
        {
            this.DiskSerialNumber = serialNumber;
        }
    }
}

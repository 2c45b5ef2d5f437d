/*
 * Names, by serial number, the disk to bring online; the parameterless constructor leaves it null.
 */
namespace SMCoreContracts
{
    public class OnlineDiskRequest
    {
        #region OnlineDisk request properties

        public string DiskSerialNumber { get; set; }

        #endregion OnlineDisk request properties

        public OnlineDiskRequest()
        {
        }

        public OnlineDiskRequest(string serialNumber)
        {
            this.DiskSerialNumber = serialNumber;
        }
    }
}

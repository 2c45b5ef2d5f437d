/*
 * Holds the outcome of a disk connect, with a status message and the volume GUID, partition and
 * disk found. The parameterless constructor creates an empty message so Result starts non-null.
 */
using SMCoreContracts;

namespace SMCoreContracts
{
    public class ConnectDiskResponse
    {
        #region ConnectDisk response properties

        public SDMessage Result { get; set; }

        public string VolumeGuid { get; set; }

        public Partition Partition { get; set; }

        public Disk Disk { get; set; }

        #endregion ConnectDisk response properties

        public ConnectDiskResponse()
        {
            Result = new SDMessage();
        }

        public ConnectDiskResponse(SDMessage result)
        {
            Result = result;
        }
    }
}

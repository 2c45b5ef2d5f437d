using SMCoreContracts;
using System.Runtime.Serialization;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmSizeDiskResponse : SmResponse
    {
        public SmSizeDiskResponse()
        {
            DiskInfo = new SmDiskInfo();
        }

        /// <summary>
        /// Disk information produced by the size-disk operation.
        /// </summary>
        [DataMember]
        public SmDiskInfo DiskInfo
        {
            get;
            set;
        }

    }
}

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
        /// No DataMember, so DiskInfo is not serialized and arrives null on the receiving side.
        /// </summary>
        public SmDiskInfo DiskInfo
        {
            get;
            set;
        }

    }
}

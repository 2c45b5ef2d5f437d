/*
 * Request contract carrying a disk's info and detail. The constructor allocates both so callers
 * can set fields directly, though deserialization does not run it.
 */
using SMCoreContracts;
using System.Runtime.Serialization;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmConnectDiskRequest : SmRequest
    {
        public SmConnectDiskRequest()
        {
            DiskInfo = new SmDiskInfo();
            DiskDetail = new SmDiskDetail();
        }
        [DataMember]
        public SmDiskInfo DiskInfo
        {
            get;
            set;
        }
        [DataMember]
        public SmDiskDetail DiskDetail
        {
            get;
            set;
        }
    }


}

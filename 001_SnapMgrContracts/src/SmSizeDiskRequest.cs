/*
 * Request contract carrying one SmDiskInfo, created empty in the constructor so callers can set
 * its fields directly.
 */
using SMCoreContracts;
using System.Runtime.Serialization;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmSizeDiskRequest : SmRequest
    {
        public SmSizeDiskRequest()
        {
            DiskInfo = new SmDiskInfo();
        }
        [DataMember]
        public SmDiskInfo DiskInfo
        {
            get;
            set;
        }

    }
}

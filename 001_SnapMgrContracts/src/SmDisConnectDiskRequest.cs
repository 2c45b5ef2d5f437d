/*
 * Request contract carrying only disk info, with an empty SmDiskInfo created up front so callers
 * can set its fields directly.
 */
using SMCoreContracts;
using System.Runtime.Serialization;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmDisConnectDiskRequest : SmRequest
    {
        public SmDisConnectDiskRequest()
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

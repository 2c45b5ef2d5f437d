/*
 * Response contract holding one SmDiskInfo, which the constructor creates empty so it starts
 * non-null on a freshly built instance.
 */
using SMCoreContracts;
using System.Runtime.Serialization;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmDisConnectDiskResponse : SmResponse
    {
        public SmDisConnectDiskResponse()
        {
            DiskInfo = new SmDiskInfo();
        }
        public SmDiskInfo DiskInfo
        {
            get;
            set;
        }

    }
}

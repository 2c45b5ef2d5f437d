/*
 * Response contract whose constructor allocates an empty SmDiskInfo, so DiskInfo starts non-null
 * on a newly built instance.
 */
using SMCoreContracts;
using System.Runtime.Serialization;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmConnectDiskResponse : SmResponse
    {
        public SmConnectDiskResponse()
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

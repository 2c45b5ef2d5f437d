/*
 * Response contract whose constructor creates an empty SmDiskInfo, so DiskInfo starts non-null on
 * an instance built with new.
 */
using SMCoreContracts;
using System.Runtime.Serialization;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmCreateDiskResponse : SmResponse
    {
        public SmCreateDiskResponse()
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

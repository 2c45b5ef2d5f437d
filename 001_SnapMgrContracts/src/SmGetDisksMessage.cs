/*
 * Asks for the disks of one named host. The response constructor starts DiskInfos as an empty
 * list, so it is empty, not null, until entries are added.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [DataContract()]
    public class SmGetDiskRequest : SmRequest
    {
        [DataMember]
        public string HostName { get; set; }
    }

    [DataContract()]
    public class SmGetDiskResponse : SmResponse
    {
        public SmGetDiskResponse()
        {
            DiskInfos = new List<SmDiskInfo>();
        }
        public List<SmDiskInfo> DiskInfos { get; set; }
    }
   
}

/*
 * Request and response for deleting a disk. The request carries an SmDiskInfo that its constructor
 * creates empty, and the response adds nothing to SmResponse.
 */
using System.Runtime.Serialization;
using SMCoreContracts;


namespace SnapMgrContracts
{
    [DataContract() ]
   public class SmDeleteDiskRequest : SmRequest
    {
        public SmDeleteDiskRequest()
        {
            DiskInfo = new SmDiskInfo();
        }  
        [DataMember]
        public SmDiskInfo DiskInfo { get; set; }
    }

    [DataContract()]
   public class SmDeleteDiskResponse : SmResponse
    {
        public SmDeleteDiskResponse()
        {
        }
    }
   
}

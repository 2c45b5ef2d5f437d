/*
 * Request contract with disk info and disk detail, both allocated in the constructor so a new
 * instance can be filled without null checks. A deserialized instance holds only what the message
 * carries.
 */
using SMCoreContracts;
using System.Runtime.Serialization;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmCreateDiskRequest : SmRequest
    {
        public SmCreateDiskRequest()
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

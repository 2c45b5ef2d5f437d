/*
 * Request and response for disconnecting an iSCSI target. They mirror the connect pair: the
 * request carries the target details, and the response constructor creates an empty
 * SmIscsiTargetInfo.
 */
using System.Runtime.Serialization;
using SMCoreContracts;


namespace SnapMgrContracts
{
   public class SmDisConnectIsciTargetRequest : SmRequest
   {
       [DataMember]
       public SmIscsiTargetInfo IsciInfo { get; set; }
       public SmDisConnectIsciTargetRequest()
       {

       }
   }

    [DataContract()]
    public class SmDisConnectIsciTargetResponse : SmResponse
    {
        public SmDisConnectIsciTargetResponse()
        {
            IscsiTargetInfo = new SmIscsiTargetInfo();
        }
        [DataMember]
        public SmIscsiTargetInfo IscsiTargetInfo { get; set; }
    }
}

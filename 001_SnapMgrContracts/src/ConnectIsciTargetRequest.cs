/*
 * Request and response for connecting an iSCSI target. The request carries the target details, and
 * the response constructor creates an empty SmIscsiTargetInfo so the response starts with one.
 */
using System.Runtime.Serialization;
using SMCoreContracts;


namespace SnapMgrContracts
{
   public class ConnectIsciTargetRequest : SmRequest
   {
       [DataMember]
       public SmIscsiTargetInfo IsciInfo { get; set; }
       public ConnectIsciTargetRequest()
       {

       }
   }

    [DataContract()]
    public class SmConnectIsciTargetResponse : SmResponse
    {
        public SmConnectIsciTargetResponse()
        {
            IscsiTargetInfo = new SmIscsiTargetInfo();
        }
        [DataMember]
        public SmIscsiTargetInfo IscsiTargetInfo { get; set; }
    }
}

/*
 * Request contract naming a backup by int id together with a resource. KnownType lets
 * SmProtectionGroup and SmHost objects appear in its serialized graph, and the constructor starts
 * Resource as an empty SmObject.
 */
using SMCoreContracts;
using System.Runtime.Serialization;

namespace SnapMgrContracts
{
    [KnownType(typeof(SmProtectionGroup))]
    [KnownType(typeof(SmHost))]
    [DataContract]
    public class SmGetBackedupResourcesRequest : SmRequest
    {
        public SmGetBackedupResourcesRequest()
        {
            Resource = new SmObject();
        }

        [DataMember]
        public int BackupId { get; set; }
        [DataMember]
        public SmObject Resource { get; set; }
    }
}

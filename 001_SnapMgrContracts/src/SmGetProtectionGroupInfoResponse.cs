/*
 * Response contract whose serialized member is the protected m_Group field behind
 * ProtectionGroupInfo. The field is null until it is set.
 */
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmGetProtectionGroupInfoResponse : SmResponse
    {
        [DataMember]
        protected SmProtectionGroup m_Group;

        public SmProtectionGroup ProtectionGroupInfo
        {
            get { return m_Group; }
            set { m_Group = value; }
        }
      
    }
}

/*
 * Request contract that serializes three protected fields directly and exposes each through a
 * property. The group name and id start as empty strings, while Data starts null. The properties
 * add no checks, so assigning null to either string stores null.
 */
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmGetProtectionGroupInfoRequest : SmRequest
    {
        [DataMember]
        protected string m_strGroup = string.Empty;
        [DataMember]
        protected string m_strId = string.Empty;
        [DataMember]
        protected SmOperationData m_data;

        public SmOperationData Data
        {
            get { return m_data; }
            set { m_data = value; }
        }

        public string ProtectionGroupName
        {
            get { return m_strGroup; }
            set { m_strGroup = value; }
        }
        public string ProtectionGroupId
        {
            get { return m_strId; }
            set { m_strId = value; }
        }
     
    }
}

/*
 * Request contract serializing two protected string fields, group name and host name, which both
 * start as string.Empty. The HostName and ProtectionGroupName properties read and write them
 * without checks.
 */
using System;
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmGetProtectionGroupResourceInfoRequest : SmRequest
    {
        [DataMember]
        protected string m_strGroup = string.Empty;
        [DataMember]
        protected string m_strHostName = string.Empty;
        public String HostName
        {
            get { return m_strHostName; }
            set { m_strHostName = value; }
        }
        public string ProtectionGroupName
        {
            get { return m_strGroup; }
            set { m_strGroup = value; }
        }
     
    }
}

/*
 * Request contract that serializes its protected host field directly through the SmHostInfo
 * accessor. The field starts as a new SmHost rather than null.
 */
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmGetUnProtectedResourceRequest : SmRequest
    {
        [DataMember]
        protected SmHost m_hostInfo = new SmHost();

        public SmHost SmHostInfo
        {
            get { return m_hostInfo; }
            set { m_hostInfo = value; }
        }
     
    }
}

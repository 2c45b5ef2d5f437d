/*
 * Request contract that serializes its protected host field directly, with SmHostInfo as the
 * public accessor. The field starts as a new SmHost.
 */
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmGetHostResourceRequest : SmRequest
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

/*
 * Returns the registered host information, serialized through the protected field; new instances
 * start with an empty SmHostInfo.
 */
using System.Runtime.Serialization;
using SMCoreContracts;
using System.ComponentModel.DataAnnotations;

namespace SnapMgrContracts
{
    [DataContractAttribute]
    public class SmGetRegisteredHostsResponse : SmResponse
    {
        public SmHostInfo HostInfo
        {
            get { return m_HostInfo; }
            set { m_HostInfo = value; }
        }

        [DataMemberAttribute]
        protected SmHostInfo m_HostInfo = new SmHostInfo();

    }
}

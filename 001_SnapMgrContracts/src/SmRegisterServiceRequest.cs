/*
 * Registration request that carries one SmServiceInfo on top of SmRequest; ServiceInfo is null
 * until the caller sets it.
 */
using System.ServiceModel;
using SMCoreContracts;

namespace SnapMgrContracts
{
    public class SmRegisterServiceRequest : SmRequest
    {
        protected SmServiceInfo m_serviceInfo = null;
        public SmServiceInfo ServiceInfo
        {
            get { return m_serviceInfo; }
            set { m_serviceInfo = value; }
        }
    }
}

/*
 * Request and response types for listing every ISmServiceProvider or fetching one by ServiceName.
 * None of them carries serialization attributes, and the requests add at most a name to SmRequest.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace SnapMgrContracts
{  
    public class SmGetServicesRequest : SMCoreContracts.SmRequest
    {}

    public class SmGetServicesResponse : SMCoreContracts.SmResponse
    {
        /// <summary>
        /// Starts as an empty list, while the single-provider response leaves m_serviceInfo null
        /// until set.
        /// </summary>
        protected List<ISmServiceProvider> _services = new List<ISmServiceProvider>();
        public List<ISmServiceProvider> Services
        {
            get { return _services; }
            set { _services = value; }
        } 
    } 
    public class SmGetServiceRequest : SMCoreContracts.SmRequest
    {
        /// <summary>
        /// Defaults to empty, not null.
        /// </summary>
        protected string m_strServiceName = string.Empty;
        public string ServiceName
        {
            get { return m_strServiceName; }
            set { m_strServiceName = value; }
        }
    }

    public class SmGetServiceResponse : SMCoreContracts.SmResponse
    {
        protected ISmServiceProvider m_serviceInfo;
        public ISmServiceProvider ServiceProviderInfo
        {
            get { return m_serviceInfo; }
            set { m_serviceInfo = value; }
        }
    }

}

using System.Collections;
using System.Collections.Generic;
using VirtualizationAPI.util;

namespace VirtualizationAPI
{
    /// <summary>
    /// Abstract/Base class which contains all the common fucntions and 
    /// variables to be used by ESX and Hyper-V Server classes during Virtualization
    /// </summary>
    public abstract class CAbstractServer
    {
        /// <summary>
        /// Fibre Channel adapters of the connected server. The collection is created and filled by
        /// derived classes; this base class never assigns it.
        /// </summary>
        protected Hashtable m_FcpAdapterList;
        protected Hashtable m_iSCSIAdapterList;
        /// <summary>
        /// Used only in log output; it plays no part in connection logic.
        /// </summary>
        protected string m_VirtualServerIP; // For logging purpose
        /// <summary>
        /// Identifies which adapter list snapshot a log line refers to.
        /// </summary>
        protected int m_nAdaptersListVersion = 0; // For logging purpose
        protected Log  m_Log; // Logging object
        
        /// <summary>
        /// Property to access Fiber Channel List
        /// </summary>
        protected Hashtable FcpAdapterList
        {
            get
            {
                return m_FcpAdapterList;
            }
        }

        /// <summary>
        /// Property to access Iscsi Channel List
        /// </summary>
        protected Hashtable iSCSIAdapterList
        {
            get
            {
                return m_iSCSIAdapterList;
            }
        }
    }
}

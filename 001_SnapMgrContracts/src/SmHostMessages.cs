/*
 * Host message types: a dataset that pairs one host's details with its protection groups, and
 * request and response pairs for host status, liveness, cluster membership, refresh and the list
 * of registered hosts. Classes with state keep it in protected fields marked [DataMember], behind
 * public properties without it. So the field names, not the property names, become the data
 * contract element names, and renaming a field changes the wire format.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    /// <summary>
    /// Works with two serializers. The DataContractSerializer writes the protected fields, while
    /// the XmlSerializer, which handles only public members, writes the properties as dshost and
    /// dsgroups. The KnownType and XmlInclude lists let SmProtectionGroup, SmCluster and SmHost
    /// instances appear where this type is declared.
    /// </summary>
    [Serializable]
    [KnownType(typeof(SmProtectionGroup))]
    [KnownType(typeof(SmCluster))]
    [XmlInclude(typeof(SmCluster))]
    [KnownType(typeof(SmHost))]
    [DataContract]
    [XmlInclude(typeof(SmProtectionGroup))]
    [XmlInclude(typeof(SmHost))]
    public class SmHostDataset : SmObject
    {
        /// <summary>
        /// Starts null. The data contract copy is this field, while XML output takes the value
        /// through the DsHostInfo property.
        /// </summary>
        [DataMember]
        [XmlIgnore]
        protected SmHostInfo dsHostInfo = null;

        [XmlElement("dshost")]
        public SmHostInfo DsHostInfo
        {
            get { return dsHostInfo; }
            set { dsHostInfo = value; }
        }

        /// <summary>
        /// Also null by default and never created empty, so readers must check it before
        /// enumerating.
        /// </summary>
        [XmlIgnore]
        [DataMember]
        protected List<SmProtectionGroup> dsGroups = null;

        [XmlElement("dsgroups")]
        public List<SmProtectionGroup> DsGroups
        {
            get { return dsGroups; }
            set { dsGroups = value; }
        }
    }

      [DataContract()]
    public class SmGetHostStatusResponse : SmResponse
    {
        #region Public Methods
        /// <summary>
        /// The property has no [DataMember], so the status travels under the field name hostStatus.
        /// </summary>
        [DataMember]
        protected SmHostStatus hostStatus;
        public SmHostStatus HostStatus
        {
            get { return hostStatus; }
            set { hostStatus = value; }
        }
        #endregion
    }

    [DataContract()]
    public class SmGetHostStatusRequest : SmRequest
    {
        #region Public Methods
        public string Host
        {
            get { return m_strHost; }
            set { m_strHost = value; }
        }
        /// <summary>
        /// Code-built requests start with an empty string here. A deserialized request that omits
        /// the member skips this initializer and leaves it null.
        /// </summary>
        [DataMember]
        protected string m_strHost = String.Empty;
        #endregion
    }

    [DataContract()]
    public class SmIsHostAliveResponse : SmResponse
    {
    }

    [DataContract()]
    public class SmIsHostAliveRequest : SmRequest
    {
    }

    [DataContract()]
    public class SmClusterHostRequest : SmRequest
    {
        #region Public Methods
        public string ClusterName
        {
            get { return clustername; }
            set { clustername = value; }
        }
        [DataMember]
        protected string clustername = String.Empty;

        #endregion

    }

    [DataContract()]
    public class SmClusterHostResponse : SmResponse
    {
        #region Public Methods
        /// <summary>
        /// Starts as an empty list, but the setter accepts null, so Members can still be null after
        /// assignment.
        /// </summary>
        [DataMember]
        protected List<string> listMembers = new List<string>();
        public List<string> Members
        {
            get { return listMembers; }
            set { listMembers = value; }
        }

        [DataMember]
        protected string clustername = String.Empty;
        public string ClusterName
        {
            get { return clustername; }
            set { clustername = value; }
        }

        [DataMember]
        protected bool bClusterSystem;
        public bool ClusterSystem
        {
            get { return bClusterSystem; }
            set { bClusterSystem = value; }
        }
        #endregion
    }

    [DataContract()]
    public class SmRefreshHostRequest : SmRequest
    {
    }

    [DataContract()]
    public class SmRefreshHostResponse : SmResponse
    {
    }

    [DataContract()]
    public class SmGetRegisteredHostsRequest : SmRequest
    {
        #region Public Methods
        [DataMember]
        protected bool m_bCheckSMCoreConfigured = false;
        public bool CheckSMCoreConfigured
        {
            get { return m_bCheckSMCoreConfigured; }
            set { m_bCheckSMCoreConfigured = value; }
        }
        #endregion
    }
}

/*
 * Describes one server that a client connects to: name, port, domain, credentials, cluster
 * membership, version, GUID, architecture, system type and role flags. Most members are plain
 * get/set pairs over private or public fields. Connection status has no setter. Only the (server,
 * port) constructor sets it, and Status turns it into display text through
 * SDServerConnectionStatus.
 */
using System;
using System.Management;
using System.ServiceModel;

namespace SnapMgrContracts
{
    [Serializable]
    public class SnapManagerServer
    {
        private string szPort;
        private string szServer;
        private string szDomain;
        private string szHostName = string.Empty;
        private string _clusterName;
        private string szVersion;
        private bool _bClusterNode;
        private CONNECTION_STATUS connectionStatus;
        /// <summary>
        /// Public field behind the read-only ErrorString, so it can only be set directly rather
        /// than through a property.
        /// </summary>
        public string szErrorMessage;
        private bool bLocalMachine;
        private bool bGuestOs;
        private bool bHyperVRoleEnabled;
        /// <summary>
        /// UserName and PassWord only wrap these public fields, so both paths read and write the
        /// same value.
        /// </summary>
        public string strUserName;
        public string strPwd;
        private string szGUID;
        /// <summary>
        /// The architecture default "UnKnown" differs in case from strTypeUnknown, while the system
        /// type starts equal to strTypePhysicalMachine.
        /// </summary>
        string szCPUArchitecture = "UnKnown";
        string szSystemType = "Physical Machine";
        /// <summary>
        /// Trusted unless a caller says otherwise; both constructors leave it true.
        /// </summary>
        public bool bTrustedDomain = true;
        /// <summary>
        /// Shared vendor and CPU architecture labels; as public static fields, any code can
        /// reassign them.
        /// </summary>
        public static string IBM_STR = "IBM";
        public static string GALDALOR_STR = "GaldaLor";
        public static string IA64_STR = "IA64";
        public static string X64_STR = "x64";
        public static string X86_STR = "x86";
        /////////////Constructor/////////////
        public SnapManagerServer()
        {
        }
        /////////////Properties/////////////
        public string UserName
        {
            get { return strUserName; }
            set { strUserName = value; }
        }
        public string PassWord
        {
            get { return strPwd; }
            set { strPwd = value; }
        }
        public string PortNo
        {
            get { return szPort; }
            set { szPort = value; }
        }
        public string HostName
        {
            get
            {
                return szHostName;
            }
            set
            {
                szHostName = value;
            }
        }

        public string CPUArchitecture
        {
            get
            {
                return szCPUArchitecture;
            }
            set
            {
                szCPUArchitecture = value;
            }
        }
        public bool LocalMachine
        {
            get { return bLocalMachine; }
            set { bLocalMachine = value; }
        }
        public bool IsGuestOs
        {
            get { return bGuestOs; }
            set { bGuestOs = value; }
        }
        public CONNECTION_STATUS ConnectionStatus
        {
            get
            {
                // A server built with the parameterless constructor reports the enum's default
                // value, which maps to text through the same switch as any other status.
                return this.connectionStatus;
            }
        }
        public SnapManagerServer(string strServer, string sPortNo)
        {
            // Stores the server name lowercased. A null strServer throws on ToLower and the
            // exception is swallowed, leaving port and server name unset while the status is
            // already establishing.
            try
            {
                connectionStatus = CONNECTION_STATUS.e_ESTABLISHING_CONNECTION;
                strServer = strServer.ToLower();
                PortNo = sPortNo;
                szServer = strServer;
                bTrustedDomain = true;
            }
            catch (Exception)
            {
            }
        }
        public bool IsTrustedDomain
        {
            get { return bTrustedDomain; }
            set { bTrustedDomain = value; }
        }
        public string Status
        {
            get
            {
                // Recomputed on every read from the stored status.
                return SDServerConnectionStatus.ToString(connectionStatus);
            }
        }

        public string ErrorString
        {
            get { return szErrorMessage; }
        }
        public string ServerName
        {
            get { return szServer; }
            set { szServer = value; }
        }
        public bool bClusterNode
        {
            get { return _bClusterNode; }
            set { _bClusterNode = value; }
        }
        public string ClusterName
        {
            get { return _clusterName; }
            set { _clusterName = value; }
        }
        public string DomainName
        {
            get { return szDomain; }
            set { szDomain = value; }
        }
        public string Version
        {
            get { return szVersion; }
            set { szVersion = value; }
        }
        public string GUID
        {
            get { return szGUID; }
            set { szGUID = value; }
        }

        public string SystemType
        {
            get
            {
                return szSystemType;
            }
            set
            {
                szSystemType = value;
            }
        }

        public bool HyperVRoleEnabled
        {
            get
            {
                return bHyperVRoleEnabled;
            }
            set
            {
                bHyperVRoleEnabled = value;
            }            
        }
        public static string strTypeUnknown = "Unknown";
        public static string strTypePhysicalMachine = "Physical Machine";
        public static string strTypeVirtualMachine = "Virtual Machine";
    }
}

/*
 * Identifies a storage system by extending a network resource identity with connection details:
 * credentials, port, transport protocol, timeout, OS type, preferred IP address, a UUID and an
 * operation context. One constructor fills every detail from arguments and another applies
 * defaults; both stamp ModifyTime with the current local time. Equality always rests on the base
 * network-resource comparison and may also require matching operation contexts.
 */
using System;
using System.Security;

using System.Xml.Serialization;


using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [Serializable()]
    [DataContract(Namespace = "")]
    public class SDStorageSystemId : SDNetworkResourceId, IEquatable<SDStorageSystemId>
    {



        /// <summary>
        /// DefaultPort and DefaultTimeout are the values the defaults constructor assigns to Port
        /// and Timeout.
        /// </summary>
        public const int DefaultPort = 443;

        public const int DefaultTimeout = 60000;

        /// <summary>
        /// Named values for Mode; neither constructor sets Mode to one of them.
        /// </summary>
        public const string STORAGE_SYSTEM_MODE_CLASSIC = "Classic";
        public const string STORAGE_SYSTEM_MODE_CLUSTER = "Cluster";

        public SDStorageSystemId()
        {
            this.ModifyTime = DateTime.Now;
        }

        /// <summary>
        /// Takes every connection detail from its arguments. Mode, the version numbers, Passphrase
        /// and Id are left unset here.
        /// </summary>
        public SDStorageSystemId(SDNetworkResourceId networkResourceId, string userName, SecureString password, ConnectProtocol protocol,
            int port, StorageSystemOSType? osType, string preferredIpAddress, int timeout, string uuid = null, string operationContext = null)
            : base(networkResourceId)
        {
            this.UserName = userName;

            this.Password = password;

            this.Port = port;

            this.TransportType = protocol;

            this.ModifyTime = DateTime.Now;

            this.StorageSystemOSType = osType;

            this.PreferredIpAddress = preferredIpAddress;

            this.Timeout = timeout;

            this.Uuid = uuid;

            this.OperationContext = operationContext;
        }

        /// <summary>
        /// Builds an identity with defaults: empty user name, no password, port 443 over HTTPS,
        /// empty Mode and a timeout of 60000.
        /// </summary>
        public SDStorageSystemId(SDNetworkResourceId networkResourceId, string operationContext=null)
            : base(networkResourceId)
        {
            this.UserName = string.Empty;

            this.Password = null;

            this.Port = SDStorageSystemId.DefaultPort;

            this.TransportType = ConnectProtocol.Https;

            this.Mode = string.Empty;

            this.ModifyTime = DateTime.Now;

            this.Timeout = SDStorageSystemId.DefaultTimeout;

            this.Uuid = null;

            this.OperationContext = operationContext;

        }

        [DataMember(Order = 0)]
        public string UserName { get; set; }

        /// <summary>
        /// Password carries XmlIgnore and no DataMember, so neither the XML serializer nor the
        /// data-contract serializer writes it; ModifyTime is handled the same way.
        /// </summary>
        [XmlIgnore]
        public SecureString Password { get; set; }

        [DataMember(Order = 1)]
        public int? Port { get; set; }

        [DataMember(Order = 2)] 
        public ConnectProtocol? TransportType { get; set; }

        [XmlIgnore]
        public DateTime ModifyTime { get; set; }

        [DataMember(Order=3)]
        public string Mode { get; set; }

        [DataMember(Order=4)]
        public int? OntapiMajorVersion { get; set; }

        [DataMember(Order=5)]
        public int? OntapiMinorVersion { get; set; }

        [DataMember(Order=6)]
        public string Version { get; set; }

        [DataMember(Order=7)]
        public StorageSystemOSType? StorageSystemOSType { get; set; }

        [DataMember(Order=8)]
        public string Passphrase { get; set; }

        [DataMember(Order=9)]
        public long Id { get; set; }

        [DataMember(Order=10)]
        public int? Timeout { get; set; }

        [DataMember(Order = 11)]
        public string Uuid { get; set; }

        [DataMember(Order = 12)]
        public string OperationContext { get; set; }

        [DataMember(Order = 13)]
        public string PreferredIpAddress { get; set; }

        public bool Equals(SDStorageSystemId storageSystemId)
        {
            const string storageSystemCredentialsListener = "F750ACD0-7CDE-4fa2-A3C9-5EAA418571C1";

            // Operation contexts matter only when both sides have a non-empty one; otherwise the
            // identities compare on the base fields alone.
            if (storageSystemId != null &&
                !String.IsNullOrEmpty(storageSystemId.OperationContext) &&
                !String.IsNullOrEmpty(this.OperationContext))
            {
                // If either context equals the storageSystemCredentialsListener constant, ignoring
                // case, the contexts are not compared, so such an identity matches any context on
                // the same resource.
                if (storageSystemId.OperationContext.Equals(storageSystemCredentialsListener, StringComparison.OrdinalIgnoreCase) ||
                   this.OperationContext.Equals(storageSystemCredentialsListener, StringComparison.OrdinalIgnoreCase))
                {
                    return base.Equals(storageSystemId as SDNetworkResourceId);
                }
                else
                {
                    // Otherwise the contexts must match ignoring case. For example, "Backup" and
                    // "backup" agree, while "Backup" and "Restore" make the identities unequal
                    // even on the same resource.
                    return base.Equals(storageSystemId as SDNetworkResourceId) &&
                           storageSystemId.OperationContext.Equals(this.OperationContext, StringComparison.OrdinalIgnoreCase);
                }
            }
            else
            {
                return base.Equals(storageSystemId as SDNetworkResourceId);
            }
        }

        /// <summary>
        /// Compares only the base network-resource fields, skipping every operation-context rule
        /// that Equals applies.
        /// </summary>
        public bool UsercontextInsensitiveEquals(SDStorageSystemId storageSystemId)
        {
           return base.Equals(storageSystemId as SDNetworkResourceId);
        }
    }
}

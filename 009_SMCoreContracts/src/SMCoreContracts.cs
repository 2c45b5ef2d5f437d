/*
 * Defines the data contracts that callers and the service exchange: host descriptions with
 * operating-system, plugin and initiator details, and request/response pairs for host info,
 * cluster resource owners, ARR farm servers, license keys, versions, maintenance mode and server
 * registration. Each contract uses an empty XML namespace and explicit member Order values, so
 * those numbers fix the element sequence on the wire. Requests derive from SmRequest and responses
 * from SmResponse. Most types that carry lists create them in their constructors, so code building
 * a message in memory can add items without null checks. SmHost.Clone produces a partial copy of a
 * host and its plugin entries.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    #region Commandlet Classes

    /// <summary>
    /// An empty Namespace puts the elements in no XML namespace, so the peer's contract must also
    /// use an empty namespace or the members will not bind.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmOperatingSystemInfo
    {
        /// <summary>
        /// DataContractSerializer writes and expects members in ascending Order. Renumbering or
        /// inserting in the middle changes the element sequence, and elements that arrive out of
        /// sequence are not bound on read.
        /// </summary>
        [DataMember(Order = 0)]
        public SmOperatingSystemType OperatingSystemType { get; set; }

        [DataMember(Order = 1)]
        public uint MajorVersion { get; set; }

        [DataMember(Order = 2)]
        public uint MinorVersion { get; set; }

        [DataMember(Order = 3)]
        public uint BuildNumber { get; set; }

        /// <summary>
        /// The service-pack numbers are signed shorts, unlike the unsigned version fields. Either
        /// one stays 0 when it is never set.
        /// </summary>
        [DataMember(Order = 4)]
        public short ServicePackMajor { get; set; }

        [DataMember(Order = 5)]
        public short ServicePackMinor { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public partial class SmHost : SmObject
    {
        /// <summary>
        /// The collections, OsInfo and Auth are set here so that code building a host in memory can add
        /// to them at once. DataContract deserialization does not run constructors, so a received
        /// host can still hold null for these when the sender omitted them.
        /// </summary>
        public SmHost()
        {
            Members = new List<String>();
            OsInfo = new SmOperatingSystemInfo();
            HostPluginInfos = new List<SmPluginInfo>();
            Auth = new SmAuth();
        }

        /// <summary>
        /// Members inherited from SmObject are serialized before these, whatever their Order
        /// numbers, so Order 0 here is the first member SmHost itself adds.
        /// </summary>
        [DataMember(Order = 0)]
        public SmOperatingSystemInfo OsInfo { get; set; }

        [DataMember(Order = 1)]
        public string HostName { get; set; }

        [DataMember(Order = 2)]
        public string IP { get; set; }

        [DataMember(Order = 3)]
        public string Description { get; set; }

        [DataMember(Order = 4)]
        public long HostId { get; set; }

        [DataMember(Order = 5)]
        public string DomainName { get; set; }

        [DataMember(Order = 6)]
        public string Version { get; set; }

        [DataMember(Order = 7)]
        public string Port { get; set; }

        [DataMember(Order = 8)]
        public Boolean ClusterHost { get; set; }

        [DataMember(Order = 9)]
        public string ClusterName { get; set; }

        [DataMember(Order = 10)]
        public List<string> Members { get; set; }

        [DataMember(Order = 11)]
        public SmHostStatus HostStatus { get; set; }

        [DataMember(Order = 12)]
        public List<SmPluginInfo> HostPluginInfos { get; set; }

        [DataMember(Order = 13)]
        public Boolean ColoHost { get; set; }

        /// <summary>
        /// The constructor does not create HostConfiguration, so it is null on a new host until
        /// someone assigns it.
        /// </summary>
        [DataMember(Order = 14)]
        public SmConfiguration HostConfiguration { get; set; }

        [DataMember(Order = 15)]
        public Boolean DiscoverPlugin { get; set; }

        [DataMember(Order = 16)]
        public String HostUUID { get; set; }

        /// <summary>
        /// Unlike Members and HostPluginInfos, HostInitiators is not created in the constructor, so
        /// code must create it before adding to it.
        /// </summary>
        [DataMember(Order = 17)]
        public List<InitiatorInfo> HostInitiators { get; set; }

        [DataMember(Order = 18)]
        public String HostBIOSID { get; set; }

        [DataMember(Order = 19)]
        public SmMaintenanceStatus HostMaintenanceStatus { get; set; }

        [DataMember(Order = 20)]
        public Boolean IsNLBEnabled { get; set; }

        [DataMember(Order = 21)]
        public string VerificationServers { get; set; }

        [DataMember(Order = 22)]
        public String HypervisorType { get; set; }

        [DataMember(Order = 23)]
        public bool IsHypervisorConfigured { get; set; }

        public Object Clone()
        {
            SmHost smHost = new SmHost()
            {
                Port = Port,
                HostId = HostId,
                HostName = HostName,
                DomainName = DomainName,
                ClusterName = ClusterName,
                ClusterHost = ClusterHost
            };

            // HostPluginInfos can be null after deserialization or after a caller assigns null. In
            // that case the clone keeps the empty list its constructor made.
            if (HostPluginInfos == null)
            {
                return smHost;
            }

            foreach (SmPluginInfo smPluginInfo in HostPluginInfos)
            {
                // Each entry is a new SmPluginInfo with five copied members, so changing the
                // clone's plugin entries leaves the source host's entries untouched. Any other
                // SmPluginInfo members keep their defaults.
                SmPluginInfo smPlInfo = new SmPluginInfo()
                {
                    Port = smPluginInfo.Port,
                    HostName = smPluginInfo.HostName,
                    PluginCode = smPluginInfo.PluginCode,
                    PluginName = smPluginInfo.PluginName,
                    EndpointURI = smPluginInfo.EndpointURI
                };
                // Add succeeds because the SmHost constructor has already created HostPluginInfos
                // on the new object.
                smHost.HostPluginInfos.Add(smPlInfo);
            }
            return smHost;
        }
    }

    /// <summary>
    /// Pairs an initiator identifier with its protocol. Lists of these are carried in
    /// SmHost.HostInitiators.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class InitiatorInfo
    {
        [DataMember(Order = 0)]
        public String Initiator { get; set; }

        [DataMember(Order = 1)]
        public IgroupProtocolEnum Protocol { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmHostInfo
    {
        /// <summary>
        /// Hosts is a public field rather than a property. DataMember works on fields as well, so
        /// it serializes like the property members.
        /// </summary>
        [DataMember(Order = 0)]
        public List<SmHost> Hosts;

        public SmHostInfo()
        {
            Hosts = new List<SmHost>();
        }
    }

    #endregion Commandlet Classes

    #region Request/Response Messages

    //Get Host Info

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetHostInfoRequest : SmRequest
    {
        [DataMember(Order = 0)]
        public String IP { get; set; }
        [DataMember(Order = 1)]
        public String UserName { get; set; }
        [DataMember(Order = 2)]
        public String Password { get; set; }
        [DataMember(Order = 3)]
        public String Domain { get; set; }
        [DataMember(Order = 4)]
        public String Host { get; set; }
        [DataMember(Order = 5)]
        public String HostBIOSID { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetHostInfoResponse : SmResponse
    {
        /// <summary>
        /// Creating HostInfo here, together with its own empty Hosts list, lets a handler call
        /// HostInfo.Hosts.Add directly on a new response.
        /// </summary>
        public SmGetHostInfoResponse()
        {
            HostInfo = new SmHostInfo();
        }

        [DataMember(Order = 0)]
        public SmHostInfo HostInfo { get; set; }
    }

    //Get Resources owned by the host

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetClusterResourcesOwnerRequest : SmRequest
    {
        public SmGetClusterResourcesOwnerRequest()
        {
            Resources = new List<SmObject>();
        }
        /// <summary>
        /// The list is typed as the base SmObject, so entries of derived types must be known to the
        /// serializer to round-trip.
        /// </summary>
        [DataMember(Order = 0)]
        public List<SmObject> Resources { get; set; }

        [DataMember(Order = 1)]
        public SmPolicy Policy { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetClusterResourcesOwnerResponse : SmResponse
    {
        public SmGetClusterResourcesOwnerResponse()
        {
            HostResources = new List<SmHostResourceMapping>();
        }
        [DataMember(Order = 0)]
        public List<SmHostResourceMapping> HostResources { get; set; }

    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmARRFarmServer : SmObject
    {
        /// <summary>
        /// ServerName is serialized after any members SmArrFarmServer inherits from SmObject.
        /// </summary>
        [DataMember(Order = 0)]
        public String ServerName { get; set; }
    }

        [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetARRFarmServersRequest : SmRequest
    {
        [DataMember(Order = 0)]
        public String FarmName { get; set; }

        [DataMember(Order = 1)]
        public String IISInstance { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetARRFarmServersResponse : SmResponse
    {
        public SmGetARRFarmServersResponse()
        {
            FarmServers = new List<SmARRFarmServer>();
        }

        [DataMember(Order = 0)]
        public List<SmARRFarmServer> FarmServers { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmCheckLicenseKeyRequest : SmRequest
    {
        [DataMember(Order = 0)]
        public String LicenseKey { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmCheckLicenseKeyResponse : SmResponse
    {
        [DataMember(Order = 0)]
        public Boolean IsValidLicenseKey { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmAddARRFarmServerRequest : SmRequest
    {
        [DataMember(Order = 0)]
        public String FarmName { get; set; }

        [DataMember(Order = 1)]
        public String FarmServer { get; set; }

        [DataMember(Order = 2)]
        public String IISInstance { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmAddARRFarmServerResponse : SmResponse
    {
        public SmAddARRFarmServerResponse()
        {
            FarmServers = new List<SmARRFarmServer>();
        }

        /// <summary>
        /// The add response returns a list of farm servers rather than a success flag.
        /// </summary>
        [DataMember(Order = 0)]
        public List<SmARRFarmServer> FarmServers { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmRemoveARRFarmServerRequest : SmRequest
    {
        [DataMember(Order = 0)]
        public String FarmName { get; set; }

        [DataMember(Order = 1)]
        public String FarmServer { get; set; }

        [DataMember(Order = 2)]
        public String IISInstance { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmRemoveARRFarmServerResponse : SmResponse
    {
        public SmRemoveARRFarmServerResponse()
        {
            FarmServers = new List<SmARRFarmServer>();
        }

        /// <summary>
        /// The remove response has the same shape as the add response, a list of farm servers.
        /// </summary>
        [DataMember(Order = 0)]
        public List<SmARRFarmServer> FarmServers { get; set; }
    }

    /// <summary>
    /// Has no members of its own, so it carries only what SmRequest defines.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetVersionRequest : SmRequest
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetVersionResponse : SmResponse
    {
        [DataMember(Order = 0)]
        public String ServerVersion { get; set; }

        [DataMember(Order = 1)]
        public String PluginVersion { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmSetMaintenanceModeRequest : SmRequest
    {
        public SmSetMaintenanceModeRequest()
        {
            ManagedHosts = new List<SmHost>();
        }
        [DataMember(Order = 0)]
        public List<SmHost> ManagedHosts { get; set; }

        /// <summary>
        /// A single MaintenanceStatus goes with the whole ManagedHosts list, while each SmHost also
        /// has its own HostMaintenanceStatus member.
        /// </summary>
        [DataMember(Order = 1)]
        public SmMaintenanceStatus MaintenanceStatus { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmSetMaintenanceModeResponse : SmResponse
    {
        public SmSetMaintenanceModeResponse()
        {
            ManagedHosts = new List<SmHost>();
        }
        /// <summary>
        /// Returns SmHost objects, so a caller can read each host's HostMaintenanceStatus after the
        /// call.
        /// </summary>
        [DataMember(Order = 0)]
        public List<SmHost> ManagedHosts { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmRegisterScServerInfoRequest : SmRequest
    {
        [DataMember(Order = 0)]
        public string IP { get; set; }

        /// <summary>
        /// Port is an int here, while SmHost.Port is a string.
        /// </summary>
        [DataMember(Order = 1)]
        public int Port { get; set; }

        [DataMember(Order = 2)]
        public string Token { get; set; }

        [DataMember(Order = 3)]
        public string UserName { get; set; }

        [DataMember(Order = 4)]
        public string Password { get; set; }
    }

    /// <summary>
    /// Adds no members, so the reply carries only what SmResponse defines.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmRegisterScServerInfoResponse : SmResponse
    {
    }

    /// <summary>
    /// Unlike every other type here, BlockRange has neither DataContract nor Serializable, and it
    /// exposes public fields with snake_case names instead of properties.
    /// </summary>
    public class BlockRange
    {
        public ulong source_block_number;
        public ulong destination_block_number;
        public ulong block_count;
    }
    #endregion Request/Response Messages
}

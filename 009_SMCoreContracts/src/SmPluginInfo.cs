/*
 * Describes one plugin on a host: its identity, version, install path, vendor, endpoint,
 * timestamps, service details, ports, licensing, install and compatibility status, host
 * maintenance status and authentication data. The constructor creates Auth and Resources. Every
 * other member keeps its type's default until set, so strings and dates start null and enums and
 * ports start at zero.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// Members serialize in Order 0 to 26. Giving a new member the next free Order keeps every
    /// earlier element in its current position on the wire.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmPluginInfo
    {
        public SmPluginInfo()
        {
            this.Auth = new SmAuth();
            this.Resources = new List<SmPluginResource>();
        }

        [DataMember(Order = 0)]
        public string PluginInfoId { get; set; }

        [DataMember(Order = 1)]
        public string HostName { get; set; }

        [DataMember(Order = 2)]
        public string PluginName { get; set; }

        [DataMember(Order = 3)]
        public string PluginVersion { get; set; }

        [DataMember(Order = 4)]
        public string InstallPath { get; set; }

        [DataMember(Order = 5)]
        public string Description { get; set; }

        [DataMember(Order = 6)]
        public string VendorName { get; set; }

        [DataMember(Order = 7)]
        public string EndpointURI { get; set; }

        /// <summary>
        /// Both timestamps are nullable, so an unknown time can be sent as absent instead of as
        /// DateTime.MinValue.
        /// </summary>
        [DataMember(Order = 8)]
        public DateTime? DateCreated { get; set; }

        [DataMember(Order = 9)]
        public DateTime? DateModified { get; set; }

        [DataMember(Order = 10)]
        public string Message { get; set; }

        [DataMember(Order = 11)]
        public List<SmPluginResource> Resources { get; set; }

        [DataMember(Order = 12)]
        public SmPluginCode PluginCode { get; set; }

        /// <summary>
        /// Declared as SmConfiguration, so a derived configuration such as SmSqlConfiguration
        /// round-trips only where an enclosing contract registers it as a known type.
        /// </summary>
        [DataMember(Order = 13)]
        public SmConfiguration PluginConfiguration { get; set; }

        [DataMember(Order = 14)]
        public String ServiceName { get; set; }

        [DataMember(Order = 15)]
        public String DisplayName { get; set; }

        [DataMember(Order = 16)]
        public SmServiceControllerStatus ServiceStatus { get; set; }

        [DataMember(Order = 17)]
        public SmPluginServiceAction PluginServiceAction { get; set; }

        /// <summary>
        /// UInt16 limits Port, and TCPPort below it, to values from 0 to 65535.
        /// </summary>
        [DataMember(Order = 18)]
        public UInt16 Port { get; set; }

        [DataMember(Order = 19)]
        public String GUID { get; set; }

        [DataMember(Order = 20)]
        public SmPluginCompatibilityStatus PluginCompatibilityStatus { get; set; }

        [DataMember(Order = 21)]
        public SmEnumLicenseType LicenseType { get; set; }

        [DataMember(Order = 22)]
        public String LicenseKey { get; set; }

        [DataMember(Order = 23)]
        public SmPluginInstallStatus PluginInstallStatus { get; set; }

        [DataMember(Order = 24)]
        public SmMaintenanceStatus HostMaintenanceStatus { get; set; }

        [DataMember(Order = 25)]
        public UInt16 TCPPort { get; set; }

        [DataMember(Order = 26)]
        public SmAuth Auth { get; set; }
    }
}

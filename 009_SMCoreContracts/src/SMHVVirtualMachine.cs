/*
 * Describes a virtual machine as a serializable virtual resource, carrying its configuration,
 * availability and snapshot attributes, owner, state, storage type, disks, cluster name and
 * storage footprints.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SMCoreContracts.Virtualization;
using System.Xml.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// DataContractSerializer writes base-class members first, then these in Order 0 to 10.
    /// Changing an Order changes the element sequence that peers must read.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SMHVVirtualMachine : SMCoreVirtualResource
    {
        [DataMember(Order = 0)]
        public VMConfigurationAttributes ConfigurationAttributes { get; set; }

        [DataMember(Order = 1)]
        public string Guid { get; set; }

        [DataMember(Order = 2)]
        public HighAvailabilityAttributes HAAttributes { get; set; }

        [DataMember(Order = 3)]
        public bool HighlyAvailable { get; set; }

        [DataMember(Order = 4)]
        public string Owner { get; set; }

        [DataMember(Order = 5)]
        public SnapShotAttributes SnapShotAttributes { get; set; }

        [DataMember(Order = 6)]
        public VMState State { get; set; }

        /// <summary>
        /// Nullable, so an unknown storage type can be sent as absent rather than as the enum's
        /// zero value.
        /// </summary>
        [DataMember(Order = 7)]
        public VMStorageType? StorageType { get; set; }

        [DataMember(Order = 8)]
        public List<VirtualDisk> VirtualDisks { get; set; }

        [DataMember(Order = 9)]
        public string VMClusterName { get; set; }

        /// <summary>
        /// XmlSerializer cannot handle interface-typed members, so XmlIgnore keeps this out of XML
        /// serialization. DataContractSerializer still carries it at Order 10.
        /// </summary>
        [XmlIgnore]
        [DataMember(Order = 10)]
        public IEnumerable<SDStorageFootprint> StorageFootPrints { get; set; }
    }
}

/*
 * Extends a virtual resource with a machine's owner, GUID, state, storage, snapshot, configuration
 * and high-availability details, plus its disks, footprints and cluster name. It implements
 * IComparable<VirtualMachine> so that lists of machines sort by name.
 */
namespace SMCoreContracts.Virtualization
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract]
    public class VirtualMachine : SDVirtualResource, IComparable<VirtualMachine>
    {
        [DataMember]
        public string Owner { get; set; }

        [DataMember]
        public string Guid { get; set; }

        [DataMember]
        public VMState State { get; set; }

        [DataMember]
        public Nullable<VMStorageType> StorageType { get; set; }

        [DataMember]
        public SnapShotAttributes SnapShotAttributes { get; set; }

        [DataMember]
        public VMConfigurationAttributes ConfigurationAttributes { get; set; }

        [DataMember]
        public bool HighlyAvailable { get; set; }

        [DataMember]
        public HighAvailabilityAttributes HAAttributes { get; set; }

        [DataMember]
        public IEnumerable<SDStorageFootprint> StorageFootPrints { get; set; }

        [DataMember]
        public IList<VirtualDisk> VirtualDisks { get; set; }

        [DataMember]
        public string VMClusterName { get; set; }

        #region IComparable

        /// <summary>
        /// Uses string.CompareTo, which is culture-sensitive, so Sort on a
        /// List&lt;VirtualMachine&gt; orders by Name under the current culture. This instance's
        /// Name must not be null.
        /// </summary>
        public int CompareTo(VirtualMachine vm)
        {
            return this.Name.CompareTo(vm.Name);
        }
        #endregion IComparable  
    }
}

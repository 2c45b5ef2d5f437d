using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// Remove Storage Volume
    /// This class encapsulates information related to a Volume that is going to be removed
    /// </summary>
    [Serializable]
    [DataContract]
    public class SDGetRemoveVolumeRequest : SmRequestBase
    {
        /// <summary>
        /// The Name of the Volume
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// The Storage System on which the Volume resides
        /// </summary>
        [DataMember]
        public string StorageSystem { get; set; }

        /// <summary>
        /// The Virtual Server name in Storage System to be used as context.
        /// If null, then the Physical Storage System is to be used.
        /// </summary>
        [DataMember]
        public string VServerContext { get; set; }

        public SDGetRemoveVolumeRequest() { }


        /// <summary>
        /// Hands the given request to the base constructor. Name, StorageSystem and VServerContext
        /// all stay null.
        /// </summary>
        public SDGetRemoveVolumeRequest(SmRequestBase smRequestBase) : base(smRequestBase) { }

        /// <summary>
        /// Leaves VServerContext null, which the property describes as selecting the physical
        /// storage system.
        /// </summary>
        public SDGetRemoveVolumeRequest(string volume, string storageSystem)
        {
            this.Name = volume;
            this.StorageSystem = storageSystem;
        }


        /// <summary>
        /// The vServer argument becomes VServerContext and is stored unchecked, so null here
        /// behaves like the two-argument form.
        /// </summary>
        public SDGetRemoveVolumeRequest(string volume, string storageSystem, string vServer)
        {
            this.Name = volume;
            this.StorageSystem = storageSystem;
            this.VServerContext = vServer;
        }
    }
}

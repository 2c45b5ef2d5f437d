using System.Runtime.Serialization;

namespace SMCoreContracts
{
    public class RemoveCIFSShareRequest : SmRequestBase
    {
        /// <summary>
        /// The Name of the share
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// The Storage System on which the share resides
        /// </summary>
        [DataMember]
        public string StorageSystem { get; set; }

        public RemoveCIFSShareRequest() { }
        /// <summary>
        /// The share argument becomes Name. Neither argument is checked, so null or empty values
        /// pass through unchanged.
        /// </summary>
        public RemoveCIFSShareRequest(string share, string storageSystem) {
            this.Name = share;
            this.StorageSystem = storageSystem;
        }
    }
}

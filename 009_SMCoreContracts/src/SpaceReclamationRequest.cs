using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract]
    /// <summary>
    /// This class encapsulates the information related to SpaceReclamation
    /// </summary>
    public class SpaceReclamationRequest : SmRequestBase
    {   
        /// <summary>
        /// Gets or Sets the Path of the object on which Space Reclamation is to be performed
        /// </summary>
        [DataMember]
        public string Path { get; set; }

        /// <summary>
        /// Gets or Sets the VdsId of the object on which Space Reclamation is to be performed
        /// </summary>
        [DataMember]
        public Guid? VdsId { get; set; }

        /// <summary>
        /// Gets or Sets the Unmap Size info in percentage
        /// </summary>
        [DataMember]
        public int? UnmapSize { get; set; }

        public SpaceReclamationRequest()
        {
        }

        /// <summary>
        /// The parameters share the property names, so this. is required. Without it, each
        /// assignment would write the parameter to itself and leave the property null.
        /// </summary>
        public SpaceReclamationRequest(string Path, int? UnmapSize)
        {
            this.Path = Path;
            this.UnmapSize = UnmapSize;
        }

        /// <summary>
        /// Identifies the object by VdsId instead of Path, and Path stays null.
        /// </summary>
        public SpaceReclamationRequest(Guid? VdsId, int? UnmapSize)
        {
            this.VdsId = VdsId;
            this.UnmapSize = UnmapSize;
        }
    }
}

using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract]
    /// <summary>
    /// Space Reclamation
    /// Encapsulates contract response to inform the front end about the progress of the SpaceReclamation Operation
    /// </summary>
    public class SpaceReclamationResponse : SmResponseBase
    {
        /// <summary>
        /// Gets or Sets the Result of the SpaceReclamation Operation
        /// </summary>
        [DataMember]
        public SDMessage Result { get; set; }

        /// <summary>
        /// Result is empty only for instances built in code, because deserialization does not call
        /// this constructor.
        /// </summary>
        public SpaceReclamationResponse()
        {
            Result = new SDMessage();
        }
    }
}

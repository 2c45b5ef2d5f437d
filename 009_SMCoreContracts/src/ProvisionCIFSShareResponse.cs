using System;
using System.Runtime.Serialization;


namespace SMCoreContracts
{
    /// <summary>
    /// Provision CIFS Share
    /// This class encapsulates information related to share that was provisioned
    /// Includes SDCIFSShare that will be the actual SDI object
    /// </summary>
    [Serializable]
    [DataContract]
    public class ProvisionCIFSShareResponse : SmResponseBase 
    {
        [DataMember]
        public SDMessage Result { get; set; }

        [DataMember]
        public SDCIFSShare Share { get; set; }

        /// <summary>
        /// DataContractSerializer does not run this constructor, so only instances built in code
        /// get an empty Result. A deserialized response without Result keeps it null.
        /// </summary>
        public ProvisionCIFSShareResponse()
        {
            Result = new SDMessage();
        }

        /// <summary>
        /// The result is stored as given, so a null argument leaves Result null. Share stays null.
        /// </summary>
        public ProvisionCIFSShareResponse(SDMessage result)
        {
            Result = result;
        }

        public ProvisionCIFSShareResponse(SDCIFSShare share)
        {
            Result = new SDMessage();
            Share = share;
        }

        public ProvisionCIFSShareResponse(SDMessage result, SDCIFSShare share)
        {
            Result = result;
            Share = share;
        }
    }
}

using System;
using System.Runtime.Serialization;


namespace SMCoreContracts
{
    /// <summary>
    /// Provision Volume
    /// Contract that is used as Response to Front end requests when Provisioning Volume
    /// It encapsulated the result and actual volume that was provisioned.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ProvisionVolumeResponse : SmResponseBase 
    {
        [DataMember]
        public SDMessage Result { get; set; }

        [DataMember]
        public SDStorageVolume Volume { get; set; }

        /// <summary>
        /// Only instances created in code get the empty Result. DataContractSerializer bypasses
        /// constructors, so a message without Result deserializes with Result null.
        /// </summary>
        public ProvisionVolumeResponse()
        {
            Result = new SDMessage();
        }

        /// <summary>
        /// A null result is stored as is, and Volume stays null.
        /// </summary>
        public ProvisionVolumeResponse(SDMessage result)
        {
            Result = result;
        }

        public ProvisionVolumeResponse(SDStorageVolume volume)
        {
            Result = new SDMessage();
            Volume = volume;
        }

         public ProvisionVolumeResponse(SDMessage result, SDStorageVolume volume)
        {
            Result = result;
            Volume = volume;
        }
    }
}

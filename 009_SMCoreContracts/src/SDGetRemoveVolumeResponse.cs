using System.Runtime.Serialization;


namespace SMCoreContracts
{
    /// <summary>
    /// Remove Volume
    /// Contract that is used as Response to Front end requests when Removing Volume
    /// It encapsulated the result and actual volume that was removed.
    /// </summary>
    public class SDGetRemoveVolumeResponse : SmResponseBase 
    {
        [DataMember]
        public SDMessage Result { get; set; }

        [DataMember]
        public SDStorageVolume Volume { get; set; }

        /// <summary>
        /// Result is an empty message only for instances built in code. Deserialization skips
        /// constructors, so an absent Result stays null.
        /// </summary>
        public SDGetRemoveVolumeResponse()
        {
            Result = new SDMessage();
        }

        public SDGetRemoveVolumeResponse(SDMessage result)
        {
            Result = result;
        }

        /// <summary>
        /// Pairs the removed volume with a fresh empty Result.
        /// </summary>
        public SDGetRemoveVolumeResponse(SDStorageVolume volume)
        {
            Result = new SDMessage();
            Volume = volume;
        }

         public SDGetRemoveVolumeResponse(SDMessage result, SDStorageVolume volume)
        {
            Result = result;
            Volume = volume;
        }
    }
}

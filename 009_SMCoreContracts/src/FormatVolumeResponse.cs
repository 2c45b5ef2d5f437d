namespace SMCoreContracts
{
    public class FormatVolumeResponse
    {
        ///<summary>
        /// Result object with SDError value 0 on successfull multipath device configuration.
        /// Any other failure should be checked through MPIO object API and the SDMessage
        /// object should be populated suitably.
        /// </summary>
        public SDMessage Result { get; set; }

        /// <summary>
        /// (Only valid during “Format Volume” commands)
        /// The unique identifier (also called a volume name or volume ID) identifying the formatted volume.
        /// </summary>
        public string VolumeGuid { get; set; }

        /// <summary>
        /// The drive path to access the formatted volume
        /// </summary>
        public string FormattedVolume { get; set; }

        /// <summary>
        /// on the failure to Format Volume, populated with the “extended status” object. 
        /// </summary>
        public string ExtendedStatus { get; set; }

        public HostVolume Volume { get; set; }

        /// <summary>
        /// Starts as SUCCESS. Volume and VolumeGuid stay null until a handler fills them.
        /// </summary>
        public FormatVolumeResponse()
        {
            this.Result = new SDMessage();
            this.Result.SDError = SDError.SUCCESS;
        }

    }
}

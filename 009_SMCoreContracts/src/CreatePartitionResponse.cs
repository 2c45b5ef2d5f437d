namespace SMCoreContracts
{
    public class CreatePartitionResponse
    {
        /// <summary>
        /// Result object with SDError value 0 on successfull multipath device configuration.
        /// Any other failure should be checked through MPIO object API and the SDMessage
        /// object should be populated suitably.
        /// </summary>
        public SDMessage Result { get; set; }

        public string CreatedPartition { get; set; }

        public string ExtendedStatus { get; set; }

        public Partition Partition { get; set; }

        public uint ErrorCode { get; set; }

        /// <summary>
        /// (Only valid during “Initialize Disk” and “Format Volume” commands)
        /// The unique identifier (also called a volume name or volume ID) identifying the formatted volume.
        /// </summary>
        public string VolumeGuid { get; set; }

        /// <summary>
        /// A new response starts as SUCCESS. Callers must overwrite Result on failure or the reply
        /// reads as success.
        /// </summary>
        public CreatePartitionResponse()
        {
            this.Result = new SDMessage();
            this.Result.SDError = SDError.SUCCESS;
        }

        /// <summary>
        /// Result is taken as given and may be null. Nothing here defaults it to success.
        /// </summary>
        public CreatePartitionResponse(SDMessage result)
        {
            this.Result = result;
        }
    }
}

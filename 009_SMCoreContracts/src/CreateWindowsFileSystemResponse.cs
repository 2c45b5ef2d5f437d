namespace SMCoreContracts
{
    public class CreateWindowsFileSystemResponse
    {
        ///<summary>
        /// Result object with SDError value 0 on successfull multipath device configuration.
        /// Any other failure should be checked through MPIO object API and the SDMessage
        /// object should be populated suitably.
        /// </summary>
        public SDMessage Result { get; set; }
        #region Initialize Disk Output Properties
        /// <summary>
        /// The associated disk
        /// </summary>
        public Disk Disk { get; set; }
        /// <summary>
        /// On the intialize Disk operation failure, populated with the “extended status” object. 
        /// </summary>
        public string InitDiskExtendedStatus { get; set; }
        /// <summary>
        /// On the intialize Disk operation failure, populated with the “extended status” object. 
        /// </summary>
        public uint InitDiskErrorCode { get; set; }
        #endregion
        #region New Partition Output Properties
        /// <summary>
        /// The New Partion Created.
        /// </summary>
        public string CreatedPartition { get; set; }
        /// <summary>
        /// On the failure to new Partiton, populated with the “extended status” object.
        /// </summary>
        public string PartionCreationExtendedStatus { get; set; }
        /// <summary>
        /// Populate the New parition
        /// </summary>
        public Partition Partition { get; set; }
        /// <summary>
        /// On the failure to new Partiton, populated with the “extended status” object.
        /// </summary>
        public uint PartitionCreationErrorCode { get; set; }
        #endregion
        #region Format Volume Output Properties
        /// <summary>
        /// (Only valid during “Initialize Disk” and “Format Volume” commands)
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
        public string FormatVolumeExtendedStatus { get; set; }
        #endregion
        #region Initialization para;s

        public HostVolume Volume { get; set; }

        #endregion
        /// <summary>
        /// Unlike the other responses, Result stays null here. Check for null before reading
        /// SDError.
        /// </summary>
        public CreateWindowsFileSystemResponse() { }

        public CreateWindowsFileSystemResponse(SDMessage result)
        {
            this.Result = result;
        }
    }
}

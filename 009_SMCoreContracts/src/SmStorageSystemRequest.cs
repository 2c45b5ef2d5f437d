namespace SMCoreContracts
{
    /// <summary>
    /// Destination and Source are optional filters; leaving both null targets all relationships, as
    /// the comments below describe.
    /// </summary>
    public class UpdateSnapMirrorRequest : SmRequestBase
    {
        /// <summary>
        /// The storage system in which the volume lives
        /// </summary>
        public string StorageSystem { get; set; }

        /// <summary>
        /// Optional, the destination volume of the snapmirror relationship to update
        /// If not specify, all SnapMirrors for this volume/system/destination or source will be updated
        /// Currently only support specifying destinations, SnapCreator/Robocopy Will never update filter by source.
        /// Please refer to SmSnapshotInfo.Snapshots.SnapMirrorLabels
        /// </summary> 
        public string Destination { get; set; }
        /// <summary>
        /// Optional, the source volume of the snapmirror relationship to filter update
        /// Currently SnapCreator/RoboCopy do not use this.
        /// </summary>
        public string Source { get; set; }

        public string DestinationCluster { get; set; }
        public string DestinationVserver { get; set; }
        public string DestinationVolume { get; set; }

        public string SourceCluster { get; set; }
        public string SourceVserver { get; set; }
        public string SourceVolume { get; set; }

        /// <summary>
        /// The maximum network transfer rate that should be utilized when transferring the volume.
        /// </summary>
        public long? MaxTransferRate { get; set; }

        /// <summary>
        /// If specified, the SnapMirror source will make a transfer of the given snapshot
        /// </summary>
        public string SourceSnapshot { get; set; }

        public UpdateSnapMirrorRequest() : base()
        {
        }

        /// <summary>
        /// Passes the given request to the base constructor, so base request fields come from
        /// smRequestBase.
        /// </summary>
        public UpdateSnapMirrorRequest(string storageSystem, SmRequestBase smRequestBase) : base(smRequestBase)
        {
            StorageSystem = storageSystem;
        }
    }

    /// <summary>
    /// SnapMirrorInfo is null unless supplied.
    /// </summary>
    public class UpdateSnapMirrorResponse : SmResponseBase
    {
        public SDMessage Result { get; set; }

        public SnapMirrorInfo SnapMirrorInfo { get; set; }

        public UpdateSnapMirrorResponse() : base()
        {
            Result = new SDMessage();
        }

        public UpdateSnapMirrorResponse(SDMessage result, SnapMirrorInfo mirror) : base()
        {
            Result = result;
            SnapMirrorInfo = mirror;
        }

        public UpdateSnapMirrorResponse(SDMessage result) : base()
        {
            Result = result;
        }
    }
}

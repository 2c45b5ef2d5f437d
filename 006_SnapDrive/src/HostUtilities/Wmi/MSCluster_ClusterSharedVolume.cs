namespace SnapDrive.HostUtilities.Wmi
{
    /// <summary>
    /// A wrapper for MSCluster_ClusterSharedVolume WMI class.
    /// </summary>
    public class MSCluster_ClusterSharedVolume : WmiWrapper<MSCluster_ClusterSharedVolume>
    {

        public string Name { get; set; }

        /// <summary>
        /// Volume name of the volume in format:\\?\Volume{GUID}\
        /// </summary>
        public string VolumeName { get; set; }

        /// <summary>
        /// Overrides the type-name default explicitly, so renaming the C# class leaves the WMI
        /// class name unchanged.
        /// </summary>
        public override string WmiClassName => "MSCluster_ClusterSharedVolume";

        public override string WmiClassNamespace => @"root\MSCluster";

        /// <summary>
        /// Each indexer read queries WMI and may throw; the wrapper is not created if it does.
        /// </summary>
        protected override void initialize()
        {
            Name = (string)WrappedObject["Name"];
            VolumeName = (string)WrappedObject["VolumeName"];
        }
    }
}

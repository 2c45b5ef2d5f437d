/*
 * Wraps a cluster disk-partition WMI object, copying its path and volume GUID when the wrapper is
 * created.
 */
using System.Management;

namespace SnapDrive.HostUtilities.Wmi
{
    class MSCluster_DiskPartition : WmiWrapper<MSCluster_DiskPartition>
    {
        public override string WmiClassNamespace => @"root\MSCluster";

        public string Path { get; set; }
        public string VolumeGuid { get; set; }

        protected override void initialize()
        {
            Path = (string)WrappedObject["Path"];
            VolumeGuid = (string)WrappedObject["VolumeGuid"];
        }

        /// <summary>
        /// The VolumeGuid text goes in exactly as WMI returned it; no braces or case change are
        /// added.
        /// </summary>
        public string VolumePath => $@"\\?\Volume{VolumeGuid}\";
    }
}

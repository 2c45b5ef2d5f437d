using System;

namespace SMCoreContracts
{
    /// <summary>
    /// Host disk joined with the storage-side LUN details that back it.
    /// </summary>
    public class SdDisk
    {
        /// <summary>
        /// Copies references, so the destination shares the ControllerAddresses list and the
        /// IScsiTarget object with this disk.
        /// </summary>
        internal virtual void CopyTo(SdDisk destination)
        {
            destination.HostDrivePath = this.HostDrivePath;
            destination.HostDiskName = this.HostDiskName;
            destination.HostVolume = this.HostVolume;
            destination.HostVolumeIsCsv = this.HostVolumeIsCsv;
            destination.HostGptGuid = this.HostGptGuid;
            destination.HostMbrSignature = this.HostMbrSignature;
            destination.HostDiskIndex = this.HostDiskIndex;
            destination.DiskSerialNumber = this.DiskSerialNumber;
            destination.DiskSize = this.DiskSize;
            destination.DiskWmiPath = this.DiskWmiPath;
            destination.ControllerName = this.ControllerName;
            destination.ControllerIgroup = this.ControllerIgroup;
            destination.ControllerAddresses = this.ControllerAddresses;
            destination.ControllerLunPath = this.ControllerLunPath;
            destination.ControllerVolumeName = this.ControllerVolumeName;
            // ControllerMode is derived from ControllerOntapRevision and is not copied.
            destination.ControllerIgroupType = this.ControllerIgroupType;
            destination.ControllerLunOsType = this.ControllerLunOsType;
            destination.ControllerSnapshot = this.ControllerSnapshot;
            destination.ControllerQtree = this.ControllerQtree;
            destination.ControllerOntapRevision = this.ControllerOntapRevision;
            destination.ControllerModel = this.ControllerModel;
            destination.IScsiTarget = this.IScsiTarget;
            destination.FcpTarget = this.FcpTarget;
        }

        // Get the host file system path, usually drive letter (this coincides
        // to Star.FilerLunInfo.psLunPath in SDW)
        public string HostDrivePath
        {
            get;
            set;
        }
        // Get the host unique disk name (this coincides to
        // Star.FilerLunInfo.psDiskName in SDW)
        public string HostDiskName
        {
            get;
            set;
        }
        // Get the host volume GUID (this coincides to
        // Star.FilerLunInfo.psVolumeName in SDW)
        public string HostVolume
        {
            get;
            set;
        }
        // Get a value which specifies whether the host volume is a Cluster Shared Volume (CSV)
        public bool HostVolumeIsCsv
        {
            get;
            set;
        }
        // Get the host item GPT type GUID if host item is GPT disk or partition
        // (this coincides to Star.FilerLunInfo.liStarDiskInfo.GptGuid in SDW)
        public Guid? HostGptGuid
        {
            get;
            set;
        }
        // Get the host item MBR signature if host item is MBR disk or partition
        // (this coincides to Star.FilerLunInfo.liStarDiskInfo.DiskSignature in SDW)
        public uint? HostMbrSignature
        {
            get;
            set;
        }
        // Get the host disk number in system (this coincides to
        // Star.FilerLunInfo.liStarDiskInfo.DiskNumber in SDW)
        public uint? HostDiskIndex
        {
            get;
            set;
        }
        // Get the disk serial number (this coincides to
        // Star.FilerLunInfo.liStarDiskInfo.szDiskSerial in SDW)
        public string DiskSerialNumber
        {
            get;
            set;
        }
        // Get the disk size (this coincides to
        // Star.FilerLunInfo.liStarDiskInfo.Size in SDW)
        public long? DiskSize
        {
            get;
            set;
        }
        // Get the disk WMI path (this coincides to
        // Star.FilerLunInfo.liStarDiskInfo.szWMIDiskName in SDW)
        public string DiskWmiPath
        {
            get;
            set;
        }
        // Get the controller name (this coincides to
        // Star.FilerLunInfo.psFilerName in SDW)
        public string ControllerName
        {
            get;
            set;
        }
        // Get the controller igroup (this coincides to
        // Star.FilerLunInfo.psIgroupName in SDW)
        public string ControllerIgroup
        {
            get;
            set;
        }
        // Get the controller igroup type (this coincides to
        // Star.FilerLunInfo.psIgroupName in SDW)
        public string ControllerIgroupType
        {
            get;
            set;
        }
        // Get the controller target addresses (aka "node addresses")
        // (this coincides to Star.FilerLunInfo.ppsNodeAddresses in SDW)
        public System.Collections.Generic.IList<string> ControllerAddresses
        {
            get;
            set;
        }
        // Get the controller LUN path (this coincides to
        // Star.FilerLunInfo.psFilerLunPath in SDW)
        public string ControllerLunPath
        {
            get;
            set;
        }
        // Get the controller volume name (this coincides to
        // Star.FilerLunInfo.psFilerVolumeName in SDW)
        public string ControllerVolumeName
        {
            get;
            set;
        }
        // Get the controller LUN OS type (this coincides to
        // Star.FilerLunInfo.psLunOSType in SDW)
        public string ControllerLunOsType
        {
            get;
            set;
        }
        // Get the controller snapshot where LUN resides (this coincides to
        // Star.FilerLunInfo.psSnapshot in SDW)
        public string ControllerSnapshot
        {
            get;
            set;
        }
        // Get the controller qtree that contains the LUN (this coincides to
        // Star.FilerLunInfo.psQtreePath in SDW)
        public string ControllerQtree
        {
            get;
            set;
        }
        // Get the controller ONTAP revision number
        public string ControllerOntapRevision
        {
            get;
            set;
        }
        // Get the controller model
        public string ControllerModel
        {
            get;
            set;
        }
        // Get the iSCSI target info if LUN is iSCSI type or discovered using iSCSI
        // (this coincides to "psTargetAddress", "psNodeName" and "psAdapterName" in
        // Star.FilerLunInfo.iScsi_info in SDW)
        public IScsiTargetInfo IScsiTarget
        {
            get;
            set;
        }
        // Get the FCP target info if LUN is FCP type or discovered using FCP
        // (this coincides to "pHbaPortAddress", "pHbaNodeName" and "pHbaName" in
        // Star.FilerLunInfo.fcp_info in SDW)
        public FcpTargetInfo FcpTarget
        {
            get;
            set;
        }
        // Get the controller mode (cluster, classic, or unknown)
        public string ControllerMode
        {
            // Derived from the revision text; Cluster only when it contains "Cluster-Mode", with a
            // case-sensitive match.
            get
            {
                // Null and empty revisions both report Unknown, so the Contains call below never
                // sees null.
                if (string.IsNullOrEmpty(this.ControllerOntapRevision))
                {
                    return "Unknown";
                }
                else
                {
                    if (this.ControllerOntapRevision.Contains("Cluster-Mode"))
                    {
                        return "Cluster";
                    }
                    return "Classic";
                }
            }
        }
        /// <summary>
        /// Prefers the drive path and falls back to the disk name, which may itself be null.
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(HostDrivePath))
            {
                return this.HostDiskName;
            }
            else
            {
                return this.HostDrivePath;
            }
        }
        /// <summary>
        /// Treats a null drive path as length 0, so callers can compare lengths without a null
        /// check.
        /// </summary>
        internal int DrivePathLength
        {
            get
            {
                if (string.IsNullOrEmpty(HostDrivePath))
                {
                    return 0;
                }
                return HostDrivePath.Length;
            }
        }
        /// <summary>
        /// GPT GUID takes precedence over MBR signature; null when neither is known.
        /// </summary>
        internal string ClusterId
        {
            get
            {
                // Wrapped in braces, e.g. a GUID g yields "{g}" in the default Guid format.
                if (HostGptGuid != null) return "{" + HostGptGuid + "}";
                // The MBR signature becomes its decimal text, e.g. 305419896 gives "305419896".
                if (HostMbrSignature != null) return HostMbrSignature + "";
                return null;
            }
        }
    }

    /// <summary>
    /// Treats two disks as equal only when both have a disk index and the indexes match.
    /// </summary>
    public class DiskDiskIndexEqualityComparer : System.Collections.Generic.IEqualityComparer<SdDisk>
    {
        public bool Equals(SdDisk d1, SdDisk d2)
        {
            // Two disks with null indexes are never equal, even to themselves, so such disks are
            // never collapsed by Distinct or set operations.
            if (d1.HostDiskIndex != null && d2.HostDiskIndex != null && d1.HostDiskIndex == d2.HostDiskIndex)
                return true;

            return false;
        }

        //generate a hash for object 'd'
        public int GetHashCode(SdDisk d)
        {
            // A null index hashes as 101; only the hash collides, since Equals still returns false
            // for null indexes.
            return (d.HostDiskIndex != null ? d.HostDiskIndex : new uint?(101)).GetHashCode();

        }
    }
}

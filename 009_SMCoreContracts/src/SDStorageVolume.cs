using System;
using System.Linq;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// Contains details about a target volume
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable()]
    [System.Xml.Serialization.XmlType(Namespace = "http://Microsoft.Protection.StorageManager/SMCoreDataModels")]
    public class SDStorageVolume : SDStorageResource
    {
        /// <summary>
        /// Name of the storage system hosting the target volume.
        /// </summary>
        [DataMember(Order = 1)]
        public String Vserver { get; set; }
        /// <summary>
        /// Full path to the disk image on which the resource resides.
        /// Example:
        /// An LVM host mounted disk might reside on a full path of /vol/vol1/disk1
        /// </summary>
        [DataMember(Order = 2)]
        public string FullPath { get; set; }

        /// <summary>
        /// The path used to mount the storage to a virtual host.
        /// Example:
        ///  FilerA:/vol/vol1_50_ldisk51 could be mounted to the host on L: at path L:\data and would have
        /// a JunctionPath of L:\data
        /// </summary>
        [DataMember(Order = 3)]
        public String JunctionPath { get; set; }

        /// <summary>
        /// If the Resource is mounted on a junction path, this property returns the parent portion of the junction path.
        /// For example: FilerA:/vol/vol1_50_ldisk51 could be mounted to the host on L: at path L:\data and would have
        /// a JunctionParentName of L:\
        /// </summary>
        [DataMember(Order = 4)]
        public String JunctionParentName { get; set; }

        /// <summary>
        /// Returns the total bytes available for use for the volume
        /// </summary>
        [DataMember(Order = 5)]
        public Nullable<UInt64> SizeTotal { get; set; }
        /// <summary>
        /// Returns the total size used (in bytes) on a volume
        /// </summary>
        [DataMember(Order = 6)]
        public Nullable<UInt64> SizeUsed { get; set; }

        /// <summary>
        /// Is this volume a SnapMirror source
        /// </summary>
        [DataMember(Order = 7)]
        public Nullable<bool> SnapMirrorSource { get; set; }

        /// <summary>
        /// Is this volume a SnapMirror destination
        /// </summary>
        [DataMember(Order = 8)]
        public Nullable<bool> SnapMirrorDest { get; set; }

        /// <summary>
        /// Is this volume a SnapVault primary
        /// </summary>
        [DataMember(Order = 9)]
        public Nullable<bool> SnapVaultPrimary { get; set; }
        /// <summary>
        /// Is this Volume a SnapVault secondary
        /// </summary>
        [DataMember(Order=10)]
        public Nullable<bool> SnapVaultSecondary { get; set; }

        /// <summary>
        /// Is FlexClone enabled for this volume
        /// </summary>
        [DataMember(Order=11)]
        public Nullable<bool> FlexCloneEnabled { get; set; }

        /// <summary>
        /// Is this volume a flex clone.
        /// </summary>
        [DataMember(Order=12)]
        public Nullable<bool> IsFlexClone { get; set; }

        /// <summary>
        /// Set the security style of the volume
        /// </summary>
        [DataMember(Order=13)]
        public Nullable<VolumeSecurityStyle> VolumeSecurityStyle { get; set; }

        /// <summary>
        /// Name of the aggregate.
        /// </summary>
        [DataMember(Order = 14)]
        public String AggregateName { get; set; }

        /// <summary>
        /// UUID for volume's aggregate
        /// </summary>
        [DataMember(Order = 15)]
        public String AggregateUuid { get; set; }


        /// <summary>
        /// Number of nested flexclones under this volume. Default will be 0 for a storage system that doesn't support this field.
        /// </summary>
        [DataMember(Order=16)]
        public Nullable<int> FlexCloneLevel { get; set; }

        /// <summary>
        /// Is this flex clone at the leaf level or is there other flexclones created from this clone. 
        /// </summary>
        [DataMember(Order=17)]
        public Nullable<bool> IsLeaf { get; set; }

        /// <summary>
        /// Volume State is online, offline or restricted.
        /// </summary>
        [DataMember(Order = 18)]
        public Nullable<VolumeState> VolumeState { get; set; }
        /// <summary>
        /// Available space in the aggregate for use on our next clone creation operation.
        /// </summary>
        [DataMember(Order = 19)]
        public Nullable<UInt64> AggregateAvailableSpace { get; set; }

        /// <summary>
        /// Name of the export policy associated with the volume
        /// </summary>
        [DataMember(Order = 20)]
        public string ExportPolicy {get; set;}

        /// <summary>
        /// Uuid of the volume. This will be set if the underlying storage system can support it.
        /// </summary>
        [DataMember(Order=21)]
        public string VolumeUuid { get; set; }

        /// <summary>
        /// Vserver name that owns the volume
        /// </summary>
        [DataMember(Order=22)]
        public string OwningVserverName {get; set; }

        /// <summary>
        /// The default constructor only tags the resource type; every volume property, including
        /// FullPath and ResourceName, stays unset until assigned.
        /// </summary>
        public SDStorageVolume() : base()
        {
            ResourceType = ResourceType.SDStorageVolume;
        }
        /// <summary>
        /// Copies only name, type and ranges from a base resource, so volume-specific fields stay
        /// unset. A null argument returns early and leaves even ResourceType at whatever the base
        /// constructor set.
        /// </summary>
        public SDStorageVolume(SDStorageResource sdResource) : base()
        {
            if (sdResource == null) { return; }
            this.ResourceName = sdResource.ResourceName;
            this.ResourceType = sdResource.ResourceType;
            // Ranges is assigned by reference, so this volume and the source resource share the
            // same ranges object.
            this.Ranges = sdResource.Ranges;
        }
        public SDStorageVolume(string name, string storageSystem, string junctionPath, string vss="unknown") : base()
        {
            ResourceType = ResourceType.SDStorageVolume;
            Name = name;
            Vserver = storageSystem;
            JunctionPath = junctionPath;

            // ResourceName and FullPath are both built from the system and volume name; for
            // example, system "FilerA" and name "vol1" give "FilerA:/vol/vol1".
            ResourceName = FullPath = string.Format("{0}:/vol/{1}", storageSystem, name);

            try
            {
                // Parsing ignores case, so "ntfs" and "NTFS" resolve to the same member. Any text
                // that matches no member, including the default "unknown" when no such member
                // exists, throws and is caught below.
                VolumeSecurityStyle = (VolumeSecurityStyle)Enum.Parse(typeof(VolumeSecurityStyle), vss, true);
            }
            catch (Exception)
            { 
                // Any parse failure falls back to Unknown instead of throwing, so a volume can
                // always be built from an unrecognised style string.
                VolumeSecurityStyle = SMCoreContracts.VolumeSecurityStyle.Unknown;
            }
        }

        /// <summary>
        /// Unlike the overload above, this one leaves JunctionPath and VolumeSecurityStyle unset
        /// rather than defaulting them.
        /// </summary>
        public SDStorageVolume(string name, string storageSystem)
            : base()
        {
            ResourceType = ResourceType.SDStorageVolume;
            Name = name;
            Vserver = storageSystem;

            ResourceName = FullPath = string.Format("{0}:/vol/{1}", storageSystem, name);           
        }       
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// Mounts clones of the given resources from Snapshot, using the SAN or NFS settings in
    /// MountCloneInfo.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class MountCloneRequest : SmRequestBase
    {
        /// <summary>
        /// Members carry no Order, so DataContractSerializer writes them alphabetically by name.
        /// Renaming a property changes both its wire name and its position.
        /// </summary>
        [DataMember]
        public List<CloneResource> Resources { get; set; }

        [DataMember]
        public MountCloneInfo MountCloneInfo { get; set; }

        [DataMember]
        public SnapshotLocator Snapshot { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class MountCloneResponse : SmResponseBase
    {
        /// <summary>
        /// DataContractSerializer runs no constructors, so after deserialization Result and
        /// MountResults are null if the message lacks them. These defaults hold only for instances
        /// created in code.
        /// </summary>
        public MountCloneResponse()
        {
            Result = new SDMessage();
            MountResults = new List<MountResult>();
        }

        [DataMember]
        public SDMessage Result { get; set; }

        [DataMember]
        public List<MountResult> MountResults { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class DismountCloneRequest : SmRequestBase
    {
        [DataMember]
        public List<CloneResource> CloneResource { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class DismountCloneResponse : SmResponseBase
    {
        /// <summary>
        /// As above, these defaults do not apply to deserialized instances.
        /// </summary>
        public DismountCloneResponse()
        {
            Result = new SDMessage();
            MountResults = new List<MountResult>();
        }

        [DataMember]
        public SDMessage Result { get; set; }

        [DataMember]
        public List<MountResult> MountResults { get; set; }
    }

    /// <summary>
    /// A resource to clone (or a clone to dismount) and how to mount it.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class CloneResource
    {
        [DataMember]
        public SDStorageResource Resource { get; set; }

        [DataMember]
        public MountCloneInfo MountCloneInfo { get; set; }
    }

    /// <summary>
    /// Outcome for one resource: the error code and message, and the source and clone once mounted.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class MountResult : SDMessage
    {
        /// <summary>
        /// Derives from SDMessage so each result carries its own error code and message beside the
        /// mounted pair.
        /// </summary>
        [DataMember]
        public MountedResource MountedResource { get; set; }

        [DataMember]
        public string SnapshotName { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class MountedResource
    {
        [DataMember]
        public SDStorageResource Source { get; set; }

        [DataMember]
        public SDStorageResource Clone { get; set; }
    }

    /// <summary>
    /// How a clone is presented to the host: SANMountInfo or NFSMountInfo.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    [KnownType(typeof(SANMountInfo))]
    [KnownType(typeof(NFSMountInfo))]
    [KnownType(typeof(LUNMountInfo))]
    public class MountCloneInfo
    {
    }

    /// <summary>
    /// Instances travel through MountCloneInfo-typed members, so each subclass must be listed as a
    /// KnownType on the base to deserialize.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SANMountInfo : MountCloneInfo
    {
        [DataMember]
        public string Igroup { get; set; }

        /// <summary>
        /// Nullable so that an unset value differs from the enum's first member.
        /// </summary>
        [DataMember]
        public IgroupOSTypeEnum? IgroupOSType { get; set; }

        [DataMember]
        public IgroupProtocolEnum? IgroupProtocol { get; set; }

        [DataMember]
        public List<SmInitiator> Initiators { get; set; }

        /// <summary>
        /// Deserializes as false when absent from the message.
        /// </summary>
        [DataMember]
        public bool CheckInitiatorSession { get; set; }

        /// <summary>
        /// The names of Initiators; null when there are none.
        /// </summary>
        public List<string> InitiatorList
        {
            // Not a DataMember, so it is never serialized. Each get builds a new list, and a null
            // element in Initiators throws NullReferenceException.
            get { return Initiators == null ? null : Initiators.Select(initiator => initiator.Initiator).ToList(); }
        }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class NFSMountInfo : MountCloneInfo
    {
        [DataMember]
        public MountType MountType { get; set; }

        [DataMember]
        public ExportRule ExportRule { get; set; }

        [DataMember]
        public ExportPolicy ExportPolicy { get; set; }

        [DataMember]
        public bool GetLifDetails { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class GetFileInfoRequest : SmRequestBase
    {
        /// <summary>
        /// Declared because the other constructor removes the implicit parameterless one.
        /// </summary>
        public GetFileInfoRequest()
        {
        }

        /// <summary>
        /// The base constructor receives the common request data.
        /// </summary>
        public GetFileInfoRequest(string storageSystem, string path, SmRequestBase smRequestBase)
            : base(smRequestBase)
        {
            StorageSystem = storageSystem;
            Path = path;
        }

        [DataMember]
        public string StorageSystem { get; set; }

        [DataMember]
        public string Path { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class GetFileInfoResponse : SmResponseBase
    {
        public GetFileInfoResponse()
        {
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }

        [DataMember]
        public StorageSystemFileInfo FileInfo { get; set; }
    }

    /// <summary>
    /// A file or directory on the storage system as the storage system reports it.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class StorageSystemFileInfo
    {
        /// <summary>
        /// Nullable members tell a field the storage system did not report apart from a zero value.
        /// Each uint timestamp has a DateTime? counterpart, and nothing here keeps the pair in
        /// step.
        /// </summary>
        [DataMember] public uint? AccessedTimestamp { get; set; }
        [DataMember] public DateTime? AccessedTimestampDT { get; set; }
        [DataMember] public string AclType { get; set; }
        [DataMember] public decimal? BytesUsed { get; set; }
        [DataMember] public uint? ChangedTimestamp { get; set; }
        [DataMember] public DateTime? ChangedTimestampDT { get; set; }
        [DataMember] public uint? CreationTimestamp { get; set; }
        [DataMember] public DateTime? CreationTimestampDT { get; set; }
        [DataMember] public decimal? FileSize { get; set; }
        [DataMember] public string FileType { get; set; }
        [DataMember] public long? GroupId { get; set; }
        [DataMember] public long? HardLinksCount { get; set; }
        [DataMember] public long? InodeGenNumber { get; set; }
        [DataMember] public long? InodeNumber { get; set; }
        [DataMember] public bool? IsEmpty { get; set; }
        [DataMember] public bool? IsJunction { get; set; }
        [DataMember] public bool? IsVmAligned { get; set; }
        [DataMember] public uint? ModifiedTimestamp { get; set; }
        [DataMember] public DateTime? ModifiedTimestampDT { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public long? OwnerId { get; set; }
        [DataMember] public int? Perm { get; set; }
    }

    /// <summary>
    /// Restores one file (Path) from snapshot SnapName, in place or to RestorePath.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SingleFileSnapshotRestoreRequest : SmRequestBase
    {
        [DataMember]
        public string StorageSystem { get; set; }

        [DataMember]
        public string Volume { get; set; }

        [DataMember]
        public string Path { get; set; }

        [DataMember]
        public string SnapName { get; set; }

        [DataMember]
        public string RestorePath { get; set; }

        [DataMember]
        public string SnapshotInstanceUuid { get; set; }

        /// <summary>
        /// Deserializes as false when absent from the message.
        /// </summary>
        [DataMember]
        public bool SpaceEfficientSplitDisabled { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SingleFileSnapshotRestoreResponse : SmResponseBase
    {
        public SingleFileSnapshotRestoreResponse()
        {
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }
    }
}

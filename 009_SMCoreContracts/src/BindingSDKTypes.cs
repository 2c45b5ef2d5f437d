using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
public enum ALUATransitionSupport : ushort
{
    AluaNotSupported = 0,
    
    AluaImplicitOnly = 1,
    
    AluaExplicitOnly = 2,
    
    AluaImplicitAndExplicit = 3,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute()]
public enum AdminProtocol
{
    http,
    
    https,
    
    [System.Xml.Serialization.XmlEnumAttribute("tcp/ip")]
    tcpip,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute()]
public enum AggregateState
{
    unrecognized,
    
    unknown,
    
    offline,
    
    online,
    
    partial,
    
    failed,
    
    creating,
    
    restricted,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute()]
public enum AggregateType
{
    unrecognized,
    
    aggr,
    
    trad,
}

[System.Serializable]
[System.Runtime.Serialization.DataContractAttribute(Namespace="")]
public enum CFShcheduleChoice {
    
    [System.Runtime.Serialization.EnumMemberAttribute]
    Never = 0,
    
    [System.Runtime.Serialization.EnumMemberAttribute]
    EveryMonth = 12,
    
    [System.Runtime.Serialization.EnumMemberAttribute]
    EveryThreeMonths = 4,
    
    [System.Runtime.Serialization.EnumMemberAttribute]
    EverySixMonths = 2,

    [System.Runtime.Serialization.EnumMemberAttribute]
    AUTO = -1,
}


public enum Category
    {
        General,
        SMB,
        Hyper_V, 
        SAN,
        SQL,
        Access,
        Connection,
        Export,
        SMB_SHARE,
        STORAGE_CONNECTIONS,
        EXPORT_POLICY
    }
[System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute()]
public enum CheckResultStatusType
{
    success,
    
    fail,
    
    skipped,
}

[System.Serializable]
[System.Runtime.Serialization.DataContractAttribute(Namespace="")]
public enum CloneFromType {
    
    [System.Runtime.Serialization.EnumMemberAttribute]
    Primary = 0,
    
    [System.Runtime.Serialization.EnumMemberAttribute]
    Secondary = 1,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute()]
public enum CloneLevel {
    
    lunclone,
    
    optimal,
    
    unrestricted,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public enum ClonedStorageVolumeVolumeType
{
    restricted,
    
    unrestricted,
}


[System.Serializable]
[System.Runtime.Serialization.DataContractAttribute()]
[System.Xml.Serialization.XmlTypeAttribute()]
public enum ConfigTransportProtocol {
    
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Rpc = 0,
    
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Http = 1,
    
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Https = 2,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute()]
public enum ConformanceStatus
{
    conformant,
    
    conforming,
    
    nonconformant,
}

[System.Serializable]
[System.Runtime.Serialization.DataContractAttribute()]
[System.Xml.Serialization.XmlTypeAttribute()]
public enum ConnectProtocol {
    
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Http = 0,
    
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Https = 1,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute()]
public enum ConnectionType
{
    backup,
    
    mirror,
}

public static class DataSizeUnits
{
    public const long BYTES_IN_KB = 1024;
    public const long BYTES_IN_MB = 1048576;
    public const long BYTES_IN_GB = 1073741824;
    public const long BYTES_IN_TB = 1099511627776;
    public const long BYTES_IN_PB = 1125899906842624;
    public const long BYTES_IN_EB = 1152921504606846976;
}




[System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute()]
public enum FileLevelRestore {
    
    no,
    
    yes,
    
    continueonerror,

    SingleFile,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute()]
public enum FileSystemType {
        
    ntfs,
    
    jfs,
    
    jfs2,
    
    vxfs,
    
    ext3,

    ext4,

    xfs,
    
    ufs,

    other,
}

[Serializable]
[DataContract]
public enum EProgType
{
	[EnumMember]
	PROG_NO_ERROR = 0,
	[EnumMember]
	PROG_POLICY_CHECK = 1,
	[EnumMember]
	PROG_POLICY_RECHECK = 2,
	[EnumMember]
	PROG_CONFIRM = 3,
	[EnumMember]
	PROG_QTREESTYLE_ENFORCE = 4,
	[EnumMember]
	PROG_NFSACCESS_ENFORCE = 5,
	[EnumMember]
	PROG_NFSSEC_ENFORCE = 6,
	[EnumMember]
	PROG_SNAPSCHED_ENFORCE = 7,
	[EnumMember]
	PROG_VLD_EXPAND_DISK = 8,
	[EnumMember]
	PROG_VLD_EXPAND_PARTITION = 9,
	[EnumMember]
	PROG_VLD_EXPAND_NTFS = 10,
	[EnumMember]
	PROG_VLD_PARTITION = 11,
	[EnumMember]
	VLD_MOUNT = 12,
	[EnumMember]
	VLD_DISMOUNT = 13,
	[EnumMember]
	VLD_REMOUNT = 14,
	[EnumMember]
	VLD_CREATE = 15,
	[EnumMember]
	VLD_CONNECT = 16,
	[EnumMember]
	VLD_DELETE = 17,
	[EnumMember]
	VLD_DISCONNECT = 18,
	[EnumMember]
	VLD_FORCE_DISCONNECT = 19,
	[EnumMember]
	VLD_SNAPCREATE = 20,
	[EnumMember]
	VLD_SNAPRESTORE = 21,
	[EnumMember]
	VLD_FORMAT = 22,
	[EnumMember]
	PARAMETER_CHECK = 23,
	[EnumMember]
	CLUSTER_INFO = 24,
	[EnumMember]
	CONFIG_OWNER_NODE = 25,
	[EnumMember]
	CONFIG_NON_OWNER_NODE = 26,
	[EnumMember]
	CONFIG_SHARED_VLD = 27,
	[EnumMember]
	CONNECT_NON_OWNER_NODE = 28,
	[EnumMember]
	VLD_SNAP_PREPARE = 29,
	[EnumMember]
	SENDING_SNAPMIRROR_UPDATE = 30,
	[EnumMember]
	VLD_SNAP_CONSISTENCY_CHECK = 31,
	[EnumMember]
	VLD_SPACE_RESERVATION_ON = 32,
	[EnumMember]
	MOUNTSNAP_MIRROR_START = 33,
	[EnumMember]
	MOUNTSNAP_MIRROR_END = 34,
	[EnumMember]
	MOUNTSNAP_MIRROR_REPLICATE = 35,
	[EnumMember]
	MOUNTSNAP_MIRROR_USER_CANCELLED = 36,
	[EnumMember]
	SNAPVAULT_QTREE_UPDATE_INITIATED = 37,
	[EnumMember]
	SNAPVAULT_QTREE_UPDATE_COMPLETED = 38,
	[EnumMember]
	SNAPVAULT_QTREE_UPDATE_PENDING = 39,
	[EnumMember]
	SNAPVAULT_ARCHIVAL_SNAPSHPT_CREATED = 40,
	[EnumMember]
	VLD_HOLE_PUNCH_INITIATED = 41,
	[EnumMember]
	VLD_HOLE_PUNCH_COMPLETED = 42,
	[EnumMember]
	BACKUP_SNAPSHOT_DISABLED = 43,
	[EnumMember]
	VLD_SHRINK_DISK = 44,
	[EnumMember]
	VLD_SHRINK_PARTITION = 45,
	[EnumMember]
	VLD_SHRINK_NTFS = 46,
	[EnumMember]
	CHECK_RBAC = 47,
	[EnumMember]
	HYPERV_CREATE_PASSTHRUDISK = 48,
	[EnumMember]
	HYPERV_CONNECT_PASSTHRUDISK = 49,
	[EnumMember]
	HYPERV_ATTACH_PASSTHRUDISK_TO_VM = 50,
	[EnumMember]
	HYPERV_DETACH_PASSTHRUDISK_FROM_VM = 51,
	[EnumMember]
	HYPERV_OBTAIN_PASSTHRUDISK_IN_VM = 52,
	[EnumMember]
	HYPERV_REMOVE_PASSTHRUDISK_FROM_VM = 53,
	[EnumMember]
	VLD_SNAP_INCONSISTENT = 54,
	[EnumMember]
	ADD_TO_CSV = 55,
	[EnumMember]
	REMOVE_FROM_CSV = 56,
	[EnumMember]
	MOUNT_BACKUP_FROM_SMVI = 57,
	[EnumMember]
	UNMOUNT_BACKUP_FROM_SMVI = 58,
	[EnumMember]
	REMOTE_FLR_INITIATED = 59,
	[EnumMember]
	REMOTE_FLR_COMPLETED = 60,
}
}

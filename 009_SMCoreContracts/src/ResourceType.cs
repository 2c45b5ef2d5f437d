using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [Serializable()]
    [DataContract(Namespace = "")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    public enum ResourceType
    {
        [EnumMember(Value = "SDBaseDevice")]
        SDBaseDevice,
        [EnumMember(Value = "SDHostCluster")]
        SDHostCluster,
        [EnumMember(Value = "SDHost")]
        SDHost,
        [EnumMember(Value = "SDProductInfo")]
        SDProductInfo,
        [EnumMember(Value = "SDDiskGroup")]
        SDDiskGroup,
        [EnumMember(Value = "SDHostVolume")]
        SDHostVolume,
        [EnumMember(Value = "SDFileSystem")]
        SDFileSystem,
        [EnumMember(Value = "SDInitiatorPort")]
        SDInitiatorPort,
        [EnumMember(Value = "SDTargetPort")]
        SDTargetPort,
        [EnumMember(Value = "SDFile")]
        SDFile,
        [EnumMember(Value = "SDDirectory")]
        SDDirectory,
        [EnumMember(Value = "SDStorageSnapshot")]
        SDStorageSnapshot,
        [EnumMember(Value = "SDStorageLunPath")]
        SDStorageLunPath,
        [EnumMember(Value = "SDRecursiveDir")]
        SDRecursiveDir,
        [EnumMember(Value = "SDSMBShare")]
        SDSMBShare,
        [EnumMember(Value = "SDStorageVolume")]
        SDStorageVolume,
        [EnumMember(Value = "SDStorageDir")]
        SDStorageDir,
        [EnumMember(Value = "SDStorageFile")]
        SDStorageFile,
        [EnumMember(Value = "SDVirtualDisk")]
        SDVirtualDisk,
        [EnumMember(Value = "SDVirtualDisk_VMDK")]
        SDVirtualDisk_VMDK,
        [EnumMember(Value = "SDVirtualDisk_VHDX")]
        SDVirtualDisk_VHDX,
        [EnumMember(Value = "SDVirtualDisk_KVM")]
        SDVirtualDisk_KVM,
        [EnumMember(Value = "SDVirtualDisk_Xen")]
        SDVirtualDisk_Xen,
        [EnumMember(Value = "SDNASDir")]
        SDNASDir,
        [EnumMember(Value = "SDNFSMountPoint")]
        SDNFSMountPoint,
        [EnumMember(Value = "SDSANMountPoint")]
        SDSANMountPoint,
        [EnumMember(Value = "RemoteSnapshot")]
        RemoteSnapshot,
        [EnumMember(Value = "SDCSV")]
        SDCSV,
        [System.Runtime.Serialization.EnumMember]
        Disk,
        [System.Runtime.Serialization.EnumMember]
        SAN,
        [System.Runtime.Serialization.EnumMember]
        Unsupported,
        [System.Runtime.Serialization.EnumMember]
        SvReservedForFuture,
        [System.Runtime.Serialization.EnumMember]
        SnapInfo
    }
}

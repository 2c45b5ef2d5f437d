using System;
using System.CodeDom.Compiler;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Xml.Serialization;
namespace SMCoreContracts
{
    [SerializableAttribute()]
    public enum SdClusterResourceState
    {
        ClusterResourceStateUnknown = -1,
        ClusterResourceInherited = 0,
        ClusterResourceInitializing = 1,
        ClusterResourceOnline = 2,
        ClusterResourceOffline = 3,
        ClusterResourceFailed = 4,
        ClusterResourcePending = 128,
        ClusterResourceOnlinePending = 129,
        ClusterResourceOfflinePending = 130,
    }

    [SerializableAttribute()]
    [DataContractAttribute()]
    public enum SdELUNPartitionStyle : int
    {
        [EnumMemberAttribute()]
        eUnknownPartitionStyle = 0,
        [EnumMemberAttribute()]
        eMBRPartitionStyle = 1,
        [EnumMemberAttribute()]
        eGPTPartitionStyle = 2,
        [EnumMemberAttribute()]
        eRawPartitionStyle = 3,
    }

    [SerializableAttribute()]
    [DataContractAttribute()]
    public enum SdEVirtualDiskType : int
    {
        [EnumMemberAttribute()]
        eVirtualDiskType_VLD,
        [EnumMemberAttribute()]
        eVirtualDiskType_LUN,
        [EnumMemberAttribute()]
        eVirtualDiskType_VMDK,
    }

    public enum Severity
    {
        Info,
        Warning,
        Error,
        CRITICAL
    }

    [GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [SerializableAttribute()]
    [XmlTypeAttribute()]
    public enum ShareType
    {
        cifs,
        nfs,
    }

    [GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [SerializableAttribute()]
    [XmlTypeAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmLunType
    {
        [EnumMemberAttribute(Value = "DEDICATED")]
        DEDICATED,

        [EnumMemberAttribute(Value = "SHARED")]
        SHARED,

        [EnumMemberAttribute(Value = "CSV")]
        CSV,
    }
}

/*
 * Names six virtual resource kinds, Hyper-V and VMware entries numbered 0 to 5 in declaration
 * order, each serialized under its member name.
 */
using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmCoreVirtualResourceType
    {
        [EnumMemberAttribute()]
        SMCoreHyperv,
        [EnumMemberAttribute()]
        SMCoreVmware,
        [EnumMemberAttribute()]
        SMCoreHypervVHD,
        [EnumMemberAttribute()]
        SMCoreHypervPT,
        [EnumMemberAttribute()]
        SMCoreVmwareVMDK,
        [EnumMemberAttribute()]
        SMCoreVmwareRDM
    }
}

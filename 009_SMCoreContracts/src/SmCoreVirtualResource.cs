/*
 * Serves as a base for virtual resources, tagging each with a resource type.
 */
using System.Runtime.Serialization;
using SMCoreContracts.Virtualization;
using System.Xml.Serialization;
using System;

namespace SMCoreContracts
{
    /// <summary>
    /// KnownType and XmlInclude register these types so that a member declared as this base can
    /// carry an SMHVVirtualMachine, or another listed type, under either serializer.
    /// </summary>
    [DataContract(Namespace = "")]
    [KnownType(typeof(SMHVVirtualMachine))]
    [KnownType(typeof(VirtualDisk))]
    [KnownType(typeof(SmCoreVirtualResourceType))]
    [XmlInclude(typeof(SMHVVirtualMachine))]
    [XmlInclude(typeof(VirtualDisk))]
    [XmlInclude(typeof(SmCoreVirtualResourceType))]
    [Serializable]
     public class SMCoreVirtualResource: SmObject
    {
        [DataMember(Order = 0)]
        public SmCoreVirtualResourceType ResType { get; set; }

       
    }
}

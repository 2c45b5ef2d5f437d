using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace SMCoreContracts
{
    [Serializable]
    [DataContractAttribute(Namespace = "")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDDiscoveryPartitionListInfoResponse : SmResponseBase
    {
        [MessageBodyMemberAttribute(Order = 0)]
        [DataMember(Order = 0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public SDMessage Message;

        [MessageBodyMemberAttribute(Order = 1)]
        [DataMember(Order = 1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable = true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public Partition[] partitions;

        public SDDiscoveryPartitionListInfoResponse()
        {

        }
        public SDDiscoveryPartitionListInfoResponse(SDMessage Message, Partition[] hostPartitions)
        {
            this.Message = Message;
            this.partitions = hostPartitions;
        }
    }
}

using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract(Namespace = "")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDDiscoveryPartitionListInfoRequest : SmRequestBase
    {
        [MessageBodyMemberAttribute(Order = 0)]
        [DataMember(Order = 0)]
        public string HostName;

        [MessageBodyMemberAttribute(Order = 1)]
        [DataMember(Order = 1)]
        public string ClientName;
    }
}

/*
 * Returns host details for a registration in HostInfo, which starts as an empty SmHostInfo when
 * built in code.
 */
using System.Runtime.Serialization;
using System;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmRegisterHostsResponse : SmResponse
    {
        public SmRegisterHostsResponse()
        {
            this.HostInfo = new SmHostInfo();
        }

        [DataMember(Order = 0)]
        public SmHostInfo HostInfo { get; set; }
    }
}

/*
 * Returns host details in HostInfo, which starts as an empty SmHostInfo when the response is built
 * in code.
 */
using System.Runtime.Serialization;
using System;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetHostResponse : SmResponse
    {
        public SmGetHostResponse()
        {
            this.HostInfo = new SmHostInfo();
        }

        [DataMember(Order = 0)]
        public SmHostInfo HostInfo { get; set; }
    }
}

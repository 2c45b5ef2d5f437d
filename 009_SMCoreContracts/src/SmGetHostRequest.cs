/*
 * A host lookup request that carries host details and three inclusion flags.
 */
using System.Runtime.Serialization;
using System;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetHostRequest : SmRequest
    {
        public SmGetHostRequest()
        {
            this.HostInfo = new SmHostInfo();
        }

        [DataMember(Order = 0)]
        public SmHostInfo HostInfo { get; set; }

        /// <summary>
        /// Two of the flags are nullable, so a sender can leave them unset. IncludeClusterHost is a
        /// plain bool and defaults to false.
        /// </summary>
        [DataMember(Order = 1)]
        public Boolean? IncludeHostPluginInfo { get; set; }

        [DataMember(Order = 2)]
        public Boolean IncludeClusterHost { get; set; }

        [DataMember(Order = 3)]
        public Boolean? IncludeVerificatonSeverInfo { get; set; }
    }
}

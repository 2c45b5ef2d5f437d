/*
 * Describes a host by name together with its host type and hypervisor type. Both types are
 * nullable, so an unset type stays null.
 */
using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract]
    public class HostInfo
    {
        public HostInfo()
        {
        }

        [DataMember]
        public string Host { get; set; }

        [DataMember]
        public HostType? HostType { get; set; }

        [DataMember]
        public HyperVisorType? HypervisorType { get; set; }
    }
}

/*
 * Lists hypervisor kinds for data-contract serialization.
 */
using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract]
    public enum HyperVisorType
    {
        /// <summary>
        /// Without EnumMember, unknown (0, the default value) is left out of the data contract, so
        /// only the four marked values can be serialized.
        /// </summary>
        unknown = 0,
        [EnumMember]
        esx,
        [EnumMember]
        hyperv,
        [EnumMember]
        xen,
        [EnumMember]
        kvm
    }
}

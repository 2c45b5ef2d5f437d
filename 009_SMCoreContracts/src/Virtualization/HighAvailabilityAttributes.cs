/*
 * Holds cluster high-availability details for a virtual machine: owning node, group, resource
 * names, resource state and shutdown action. Its DataContract gives no namespace argument, so it
 * serializes in the default namespace derived from the CLR namespace, unlike the types marked
 * Namespace = "".
 */
namespace SMCoreContracts.Virtualization
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract]
    public class HighAvailabilityAttributes
    {
        [DataMember]
        public string NodeOwner { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Group { get; set; }

        [DataMember]
        public string ResourceName { get; set; }

        [DataMember]
        public string ConfigResourceName { get; set; }

        [DataMember]
        public ClusterResourceState ResourceState { get; set; }

        [DataMember]
        public ShutdownActionState ShutdownActionState { get; set; }
    }
}

/*
 * Holds one resource type name as a single string for a plugin's resource list.
 */
using System.Runtime.Serialization;
using System;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmPluginResource
    {
        [DataMember(Order = 0)]
        public string ResourceType { get; set; }
    }
}

/*
 * Groups resources under a plugin code. Resources holds base SmObject entries, so derived resource
 * types must be registered with the serializer to round-trip.
 */
using System.Runtime.Serialization;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmDiscoverResourceInfo
    {
        public SmDiscoverResourceInfo()
        {
            Resources = new List<SmObject>();
        }

        [DataMember(Order = 0)]
        public SmPluginCode PluginCode { get; set; }

        [DataMember(Order = 1)]
        public List<SmObject> Resources { get; set; }
    }
}

/*
 * A discovery request listing per-plugin resource groups, together with a policy, a protection
 * group and a flag for using known resources.
 */
using System.Runtime.Serialization;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmDiscoverResourcesRequest : SmRequest
    {
        /// <summary>
        /// Policy is left null here, while ResourceInfo and ProtectionGroup start non-null. Code
        /// reading Policy must handle its absence.
        /// </summary>
        public SmDiscoverResourcesRequest()
        {
            ResourceInfo = new List<SmDiscoverResourceInfo>();
            ProtectionGroup = new SmProtectionGroup();
        }

        [DataMember(Order = 0)]
        public List<SmDiscoverResourceInfo> ResourceInfo { get; set; }

        [DataMember(Order = 1)]
        public SmPolicy Policy { get; set; }

        [DataMember(Order = 2)]
        public SmProtectionGroup ProtectionGroup { get; set; }

        [DataMember(Order = 3)]
        public bool UseKnownResources { get; set; }
    }
}

/*
 * Returns one SmResourceResult per plugin code, each holding per-object results. The list starts
 * empty when built in code.
 */
using System.Runtime.Serialization;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmDiscoverResourcesResponse : SmResponse
    {
        public SmDiscoverResourcesResponse()
        {
            Resources = new List<SmResourceResult>();
        }

        [DataMember(Order = 0)]
        public List<SmResourceResult> Resources { get; set; }
    }
}

/*
 * Response that lists discovered hosts, serialized in the empty XML namespace.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using SMCoreContracts;
namespace SnapMgrContracts
{
    [Serializable()]
    [DataContract(Namespace = "")]
    public class SmDiscoverAllPluginsResponse : SmResponse
    {
        /// <summary>
        /// Starts with an empty host list so callers can add to it directly.
        /// </summary>
        public SmDiscoverAllPluginsResponse()
        {
            this.Hosts = new List<SmHost>();

        }

        [DataMember(Order = 0)]
        public List<SmHost> Hosts { get; set; }
    }
}

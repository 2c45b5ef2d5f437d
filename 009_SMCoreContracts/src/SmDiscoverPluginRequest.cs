/*
 * A plugin discovery request carrying a host and a list of plugin entries.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmDiscoverPluginRequest : SmRequest
    {
        /// <summary>
        /// Both members start non-null for code-built requests, so callers can fill Host and add to
        /// Plugins without creating them first.
        /// </summary>
        public SmDiscoverPluginRequest()
        {
            Plugins = new List<SmPluginInfo>();
            Host = new SmHost();
        }

        [DataMember(Order = 0)]
        public SmHost Host { get; set; }

        [DataMember(Order = 1)]
        public List<SmPluginInfo> Plugins { get; set; }

    }
}

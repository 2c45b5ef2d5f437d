/*
 * Returns a list of plugin entries. The list starts empty, so a response built in code with no
 * plugins holds an empty list rather than null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmDiscoverPluginResponse : SmResponse
    {
        public SmDiscoverPluginResponse()
        {
            Plugins = new List<SmPluginInfo>();
        }

        [DataMember(Order = 0)]
        public List<SmPluginInfo> Plugins { get; set; }
    }
}

/*
 * Returns plugin status as SmPluginInfo entries. PluginInfos starts empty, so callers can add
 * entries directly.
 */
using System.Runtime.Serialization;
using System;
using System.Collections.Generic;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetHostPluginStatusResponse : SmResponse
    {
        public SmGetHostPluginStatusResponse()
        {
            PluginInfos = new List<SmPluginInfo>();
        }

        [DataMember(Order = 0)]
        public List<SmPluginInfo> PluginInfos { get; set; }
    }
}

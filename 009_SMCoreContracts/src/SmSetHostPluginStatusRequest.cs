/*
 * Carries one SmPluginInfo for the status to set. It starts as an empty SmPluginInfo with Auth and
 * Resources already created.
 */
using System.Runtime.Serialization;
using System;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmSetHostPluginStatusRequest : SmRequest
    {
        public SmSetHostPluginStatusRequest()
        {
            PluginInfo = new SmPluginInfo();
        }

        [DataMember(Order = 0)]
        public SmPluginInfo PluginInfo { get; set; }
    }
}

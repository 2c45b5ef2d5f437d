/*
 * Defines the request and response that carry a list of hosts for plugin installation. Neither
 * class initializes Hosts, so it is null until set.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [DataContract]
    public class InstallPluginRequest : SmRequest
    {
        #region Properties
        [DataMember]
        public List<SmHost> Hosts { get; set; }
        #endregion

    }

    [DataContract]
    public class InstallPluginResponse : SmResponse
    {
        #region Properties
        [DataMember]
        public List<SmHost> Hosts { get; set; }
        #endregion
    }
}

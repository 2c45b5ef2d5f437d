/*
 * Types describing plugin endpoints, each with an id, name, URI and port, plus a list of them for
 * XML serialization.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ServiceModel;
using System.Runtime.Serialization;

namespace SnapMgrContracts
{
    [DataContract]
    public class PluginEndPointInfo
    {
        [DataMember]
        public Guid PluginInfoId { get; set; }

        [DataMember]
        public String PluginName { get; set; }

        [DataMember]
        public String EndPointURI { get; set; }

        [DataMember]
        public String Port { get; set; }
    }

    public class SMCorePlugin
    {
        /// <summary>
        /// Items serialize as repeated PluginEndPointInfo elements with no wrapper element.
        /// </summary>
        [XmlElement("PluginEndPointInfo")]
        public List<PluginEndPointInfo> PluginEndPointInfo = new List<PluginEndPointInfo>();
    }

    public class PluginConstants
    {
        /// <summary>
        /// A static field, not const, so it can be changed at run time.
        /// </summary>
        public static string PluginMetadataFile = "SMCorePlugins.xml";
    }
}

using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// Provision CIFS Share
    /// This class encapsulates information related to a CIFS Share that is going to be provisioned
    /// </summary>
    [Serializable]
    [DataContract]
    public class ProvisionCIFSShareRequest : SmRequestBase
    {
        [DataMember]
        public string Template { get; set; }

        /// <summary>
        ///Properties of the Share
        /// </summary>
        [DataMember]
 	    public CIFSShareSettings CIFSShareInfo { get; set; }

        [DataMember]
        public string TemplateXML { get; set; }

        /// <summary>
        /// No defaults are set. Template, CIFSShareInfo and TemplateXML stay null until assigned,
        /// and a deserialized request carries only the members present in the message.
        /// </summary>
        public ProvisionCIFSShareRequest() { }

        public ProvisionCIFSShareRequest(string template) {
            this.Template = template;
        }

        public ProvisionCIFSShareRequest(string template, CIFSShareSettings share)
        {
            this.Template = template;
            this.CIFSShareInfo = share;
        }

        /// <summary>
        /// Leaves Template null, so only the share settings describe the share.
        /// </summary>
        public ProvisionCIFSShareRequest(CIFSShareSettings share)
        {
            CIFSShareInfo = share;
        }
    }
}

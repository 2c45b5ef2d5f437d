using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// Provision Storage Volume
    /// This class encapsulates information related to a Volume that is going to be provisioned
    /// </summary>
    [Serializable]
    [DataContract]
    public class ProvisionVolumeRequest : SmRequestBase
    {
        /// <summary>
        /// The Template Name to be used.
        /// </summary>
        [DataMember]
        public string Template { get; set; }

        /// <summary>
        /// The properties of the Volume that is going to be provisioned.
        /// </summary>
        [DataMember]
         public VolumeSettings VolumeInfo { get; set; }

        [DataMember]
        public string TemplateXML { get; set; }

        /// <summary>
        /// Nothing is defaulted. Template, VolumeInfo and TemplateXML stay null until set.
        /// </summary>
        public ProvisionVolumeRequest() { }
        public ProvisionVolumeRequest(string template) {
            this.Template = template;
        }

        /// <summary>
        /// The share parameter holds the volume settings and goes into VolumeInfo.
        /// </summary>
        public ProvisionVolumeRequest(string template, VolumeSettings share)
        {
            this.Template = template;
            this.VolumeInfo = share;
        }

        /// <summary>
        /// Leaves Template null, so the volume is described only by these settings.
        /// </summary>
        public ProvisionVolumeRequest(VolumeSettings share)
        {
            VolumeInfo = share;
        }
    }
}

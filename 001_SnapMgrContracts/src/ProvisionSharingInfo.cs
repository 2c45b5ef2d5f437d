/*
 * Provisioning data shapes. SmProvisionMaster supplies template name, new template name, template
 * XML and description to both SmShareInfo and SmVolumeInfo, which add their own storage, naming
 * and location fields. The Required attributes make DataAnnotations validation reject null, empty
 * or whitespace values with the message "* required". They take effect only where a validator is
 * run over the object, not during serialization.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmProvisionBase
    {
        [DataMember]
        public String StorageName { get; set; }

        [DataMember]
        public String StorageVolumeName { get; set; }
    }

    [DataContract]
    public class SmProvisionMaster
    {
        [DataMember]
        public string TemplateName { get; set; }

        [DataMember]
        public string NewTemplateName { get; set; }

        [DataMember]
        public string TemplateXML { get; set; }

        [DataMember]
        public string Description { get; set; }
    }

    /// <summary>
    /// Declares its own StorageName instead of taking one from SmProvisionBase, since it derives
    /// from SmProvisionMaster.
    /// </summary>
    [DataContract]
    public class SmShareInfo : SmProvisionMaster
    {
        [DataMember]
        public Int32 ShareInfoId { get; set; }

        [Required(ErrorMessage = "* required")]
        [DataMember]
        public String StorageName { get; set; }

        [Required(ErrorMessage = "* required")]
        [DataMember]
        public String ShareName { get; set; }

        [Required(ErrorMessage = "* required")]
        [DataMember]
        public String Volume { get; set; }

        [DataMember]
        public String CIFSServerPath { get; set; }

        [DataMember]
        public String CIFSServer { get; set; }

        [DataMember]
        public String ShareProperties { get; set; }

        [DataMember]
        public String Acl { get; set; }
    }

    public class SmVolumeInfo : SmProvisionMaster
    {
        [DataMember]
        public Int32 VolumeId { get; set; }

        [Required(ErrorMessage = "* required")]
        [DataMember]
        public String StorageName { get; set; }

        [Required(ErrorMessage = "* required")]
        [DataMember]
        public String Name { get; set; }

        /// <summary>
        /// Size is kept as text beside an optional Units string. Nothing here parses or
        /// range-checks the size, so any non-blank string passes the Required check.
        /// </summary>
        [Required(ErrorMessage = "* required")]
        [DataMember]
        public String Size { get; set; }

        [Required(ErrorMessage = "* required")]
        [DataMember]
        public String Aggregate { get; set; }

        [Required(ErrorMessage = "* required")]
        [DataMember]
        public String JunctionPath { get; set; }

        [DataMember]
        public String Units { get; set; }

    }
}

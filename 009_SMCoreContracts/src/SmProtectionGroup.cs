using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// Empty namespace and fixed Order values define the wire shape; a renamed or renumbered member
    /// is dropped when read from a peer using the old shape.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
	[KnownType(typeof(SmConfiguration))]
	[KnownType(typeof(SmClonePolicy))]
	[KnownType(typeof(SmVerificationPolicy))]
    [KnownType(typeof(SmPolicy))]
    [XmlInclude(typeof(SmConfiguration))]
    [XmlInclude(typeof(SmClonePolicy))]
    [XmlInclude(typeof(SmVerificationPolicy))]
    [XmlInclude(typeof(SmPolicy))]
    public class SmProtectionGroup : SmObject
    {
        /// <summary>
        /// DataContractSerializer skips constructors, so these defaults exist only for groups built
        /// in code or by XmlSerializer; lists absent from a message arrive null.
        /// </summary>
        public SmProtectionGroup()
        {
            // set defaults
            Type = "Group";
            ProtectionGroupType = SmProtectionGroupType.Backup;
            HostResourceMaping = new List<SmHostResourceMapping>();
            Policies = new List<SmPolicy>();
            // These are two separate local-time DateTime.Now reads, so CreationTime and
            // ModificationTime can differ by a few ticks.
            CreationTime = DateTime.Now;
            ModificationTime = DateTime.Now;
            Configuration = new SmConfiguration();
        }

        [DataMember(Order = 0)]
        public string Description { get; set; }
        [DataMember(Order = 1)]
        public DateTime CreationTime { get; set; }
        [DataMember(Order = 2)]
        public DateTime ModificationTime { get; set; }
        /// <summary>
        /// null means the setting was not sent, which callers can tell apart from false.
        /// </summary>
        [DataMember(Order = 3)]
        public bool? EnableEmail { get; set; } // config param, when true notifications are sent
        [DataMember(Order = 4)]
        public string EmailSMTPServer { get; set; } // SMTP server name
        [DataMember(Order = 5)]
        public string EmailFrom { get; set; } // from email ID
        [DataMember(Order = 6)]
        public string EmailTo { get; set; } // to email ID
        [DataMember(Order = 7)]
        public string EmailSubject { get; set; } // email subject text
        [DataMember(Order = 8)]
        public bool? EnableSysLog { get; set; } // config param, when true the syslog generation is enabled
        [DataMember(Order = 9)]
        public SmProtectionGroupType ProtectionGroupType { get; set; }
        [DataMember(Order = 10)]
        public bool? EnableAsupOnFailure { get; set; } // config param, when true the ASUP notification is sent in case of failure
        [DataMember(Order = 11)]
        public List<SmPolicy> Policies { get; set; }
        /// <summary>
        /// The name as written is the element name on the wire; changing its spelling changes the
        /// contract.
        /// </summary>
        [DataMember(Order = 12)]
        public List<SmHostResourceMapping> HostResourceMaping { get; set; }
        [DataMember(Order = 13)]
        public SmConfiguration Configuration { get; set; }
        [DataMember(Order = 14)]
        public string LastBackupStatus { get; set; }
        [DataMember(Order = 15)]
        public string VerificationServer { get; set; }
        [DataMember(Order = 16)]
        public string EmailBody { get; set; } // email body text
        [DataMember(Order = 17)]
        public SmEmailNotificationPreference? EmailNotificationPreference { get; set; } //EmailNotificationPreference
        [DataMember(Order = 18)]
        public SmVerificationServerInfo VerificationServerInfo { get; set; }
        [DataMember(Order = 19)]
        public string SchedulerSQLInstance { get; set; } //SQL Instance where Protection Group manager resides

        /// <summary>
        /// Custom Text Prefix/Suffix tag
        /// </summary>
        [DataMember(Order = 20)]
        public string CustomText { get; set; }

        /// <summary>
        /// Custom Text Prefix/Suffix custom format
        /// </summary>
        [DataMember(Order = 21)]
        public string CustomSnapshotFormat { get; set; }

        /// <summary>
        /// Option to search for resources
        ///</summary>
        [DataMember(Order = 22)]
        public bool SearchResources { get; set; }

        ///<summary>
        ///By Pass Run As Credentials flag
        ///</summary>
        [DataMember(Order = 23)]
        public bool ByPassRunAs { get; set; }

        /// <summary>
        /// Keeps track of JSON data config type
        /// </summary>
        [DataMember(Order=24)]
        public bool? IsCustomSnapshot { get; set; }

        [DataMember(Order = 25)]
        public SmMaintenanceStatus MaintenanceStatus{get; set; } //Maintenance Status

        /// <summary>
        /// This will store the Plugin ProtectionGroupCode
        /// </summary>
        [DataMember(Order = 26)]
        public List<SmPluginCode> PluginProtectionGroupTypes { get; set; } //PluginProtectionGroupType
    }
}

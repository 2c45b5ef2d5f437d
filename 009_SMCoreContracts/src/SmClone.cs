/*
 * Describes clones and the messages that create, delete, track and look them up. An SmClone
 * combines its identity and times, a host, the mapping from each source snapshot footprint to its
 * clone footprint (inside SmCloneComponents) and the mapping from each source application object
 * to its clone object. Requests carry clones, backups and configuration into the create, delete,
 * life-cycle, register, lock-release and post-clone calls, and the create and get responses return
 * an SmClone list. Constructors create the nested collections empty, but DataContractSerializer
 * does not run constructors, so a deserialized instance can still hold null there.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// How one source storage footprint of a snapshot maps to its cloned footprint.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmCloneComponentMapping
    {
        [DataMember(Order = 0)]
        public string SnapshotName { get; set; }

        /// <summary>
        /// DataMember without a Name uses the property name as the element name, so these
        /// lower-case names are the wire names, and renaming them changes the format.
        /// </summary>
        [DataMember(Order = 1)]
        public SDStorageFootprint sourcestorageFootPrint { get; set; }

        [DataMember(Order = 2)]
        public SDStorageFootprint clonestorageFootPrint { get; set; }
    }

    /// <summary>
    /// The storage a clone consists of and the host it was made on.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmCloneComponents
    {
        public SmCloneComponents()
        {
            CloneComponentMapping = new List<SmCloneComponentMapping>();
        }

        /// <summary>
        /// A plain string, while SmClone also carries an SmHost in SmCloneHost; the two are
        /// separate members and nothing keeps them in step.
        /// </summary>
        [DataMember(Order = 0)]
        public string Host { get; set; }

        [DataMember(Order = 1)]
        public List<SmCloneComponentMapping> CloneComponentMapping { get; set; }
    }

    /// <summary>
    /// A source application object and the object cloned from it.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmCloneObjectMapping
    {
        [DataMember(Order = 0)]
        public SmObject SourceObject { get; set; }

        [DataMember(Order = 1)]
        public SmObject CloneObject { get; set; }
    }

    /// <summary>
    /// A clone: its identity, times, the storage and objects it holds.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmClone
    {
        public SmClone()
        {
            // CloneComponents is one object rather than a list, so one clone has a single Host
            // value that covers all of its footprint mappings.
            CloneComponents = new SmCloneComponents();
            CloneObjects = new List<SmCloneObjectMapping>();
        }

        [DataMember(Order = 0)]
        public string CloneID { get; set; }

        [DataMember(Order = 1)]
        public string CloneName { get; set; }

        [DataMember(Order = 2)]
        public DateTime? Startime { get; set; }

        [DataMember(Order = 3)]
        public DateTime? Endtime { get; set; }

        [DataMember(Order = 4)]
        public bool IsLogBackup { get; set; }

        [DataMember(Order = 5)]
        public SmHost SmCloneHost { get; set; }

        [DataMember(Order = 6)]
        public SmCloneComponents CloneComponents { get; set; }

        [DataMember(Order = 7)]
        public List<SmCloneObjectMapping> CloneObjects { get; set; }
    }

    #region Create / delete clone

    /// <summary>
    /// KnownType and XmlInclude let CloneConfiguration, declared as SmConfiguration, carry an
    /// SmCloneConfiguration instance through either serializer.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    [KnownType(typeof(SmCloneConfiguration))]
    [XmlInclude(typeof(SmCloneConfiguration))]
    public class SmCreateCloneRequest : SmRequest
    {
        public SmCreateCloneRequest()
        {
            Backups = new List<SmBackupInfo>();
            Clones = new List<SmClone>();
        }

        [DataMember(Order = 0)]
        public SmProtectionGroup ProtectionGroup { get; set; }

        [DataMember(Order = 1)]
        public SmPolicy Policy { get; set; }

        /// <summary>
        /// Each entry is an SmBackupInfo, so it carries a primary backup together with its
        /// co-backups.
        /// </summary>
        [DataMember(Order = 2)]
        public List<SmBackupInfo> Backups { get; set; }

        [DataMember(Order = 3)]
        public SmConfiguration CloneConfiguration { get; set; }

        [DataMember(Order = 4)]
        public List<SmClone> Clones { get; set; }

        /// <summary>
        /// Defaults to false; AlternateHost below is null unless it is set.
        /// </summary>
        [DataMember(Order = 5)]
        public bool IsLifeCycle { get; set; }

        [DataMember(Order = 6)]
        public SmHost AlternateHost { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmCreateCloneResponse : SmResponse
    {
        public SmCreateCloneResponse()
        {
            Clones = new List<SmClone>();
        }

        [DataMember(Order = 0)]
        public List<SmClone> Clones { get; set; }
    }

    /// <summary>
    /// CanClone defaults to false, so a response whose flag was never set reads as not cloneable.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmCanCloneResponse : SmResponse
    {
        [DataMember(Order = 0)]
        public bool CanClone { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmDeleteCloneRequest : SmRequest
    {
        public SmDeleteCloneRequest()
        {
            clones = new List<SmClone>();
        }

        /// <summary>
        /// The lower-case name is the element name on the wire, as in SmReleaseCloneLockRequest.
        /// </summary>
        [DataMember(Order = 0)]
        public List<SmClone> clones { get; set; }

        [DataMember(Order = 1)]
        public bool IsLifeCycle { get; set; }

        /// <summary>
        /// The object the clones were made for (for example the SQL instance that holds them).
        /// </summary>
        [DataMember(Order = 2)]
        public SmObject CloneToObjectDetails { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmDeleteCloneResponse : SmResponse
    {
    }

    #endregion

    #region Clone life cycle

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmCloneLifeCycleRequest : SmRequest
    {
        [DataMember(Order = 0)]
        public SmProtectionGroup ProtectionGroup { get; set; }

        [DataMember(Order = 1)]
        public SmPolicy Policy { get; set; }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        [DataMember(Order = 2)]
        public bool DeleteOnLastCloneResync { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmCloneLifeCycleResponse : SmResponse
    {
    }

    #endregion

    #region Clone repository

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetCloneRequest : SmRequest
    {
        /// <summary>
        /// The class has no constructor, so Clone, Backup, AppObject and datasetName all start
        /// null; a caller sets only the ones it filters by.
        /// </summary>
        [DataMember(Order = 0)]
        public SmClone Clone { get; set; }

        [DataMember(Order = 1)]
        public SmBackup Backup { get; set; }

        [DataMember(Order = 2)]
        public SmObject AppObject { get; set; }

        [DataMember(Order = 3)]
        public string datasetName { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetCloneResponse : SmResponse
    {
        public SmGetCloneResponse()
        {
            Clones = new List<SmClone>();
        }

        [DataMember(Order = 0)]
        public List<SmClone> Clones { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmRegisterCloneRequest : SmRequest
    {
        public SmRegisterCloneRequest()
        {
            // The clone is tied to its protection group, job and backups by numeric ids here,
            // unlike SmClone.CloneID, which is a string.
            BackupIDs = new List<long>();
        }

        [DataMember(Order = 0)]
        public SmClone clone { get; set; }

        /// <summary>
        /// ProtectionGroupID and JobID are non-nullable longs, so an unset value is sent as 0
        /// rather than omitted.
        /// </summary>
        [DataMember(Order = 1)]
        public long ProtectionGroupID { get; set; }

        [DataMember(Order = 2)]
        public long JobID { get; set; }

        [DataMember(Order = 3)]
        public List<long> BackupIDs { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmRegisterCloneResponse : SmResponse
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmReleaseCloneLockRequest : SmRequest
    {
        public SmReleaseCloneLockRequest()
        {
            // Starts empty when built with new; the list holds the clones whose locks are
            // released.
            clones = new List<SmClone>();
        }

        [DataMember(Order = 0)]
        public List<SmClone> clones { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmReleaseCloneLockResponse : SmResponse
    {
    }

    /// <summary>
    /// The post-clone pair adds nothing to SmRequest and SmResponse.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmPostCloneRequest : SmRequest
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmPostCloneResponse : SmResponse
    {
    }

    #endregion
}

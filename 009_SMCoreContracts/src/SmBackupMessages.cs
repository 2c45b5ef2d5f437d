/*
 * Messages for the backup flow: creating, renaming or remounting, and deleting backups; the
 * pre-backup, post-backup and metadata calls to the plug-in; registering backups, reading them and
 * looking up archived details in the repository; and mount records. Requests derive from SmRequest
 * and responses from SmResponse, and many pairs add no members, so all of their content lies in
 * those base types. Constructors create the collection members empty, but this holds only for
 * objects built with new: DataContractSerializer does not run constructors, so after
 * deserialization a member missing from the message is null. The DataMember Order values fix the
 * element sequence written and read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SMCoreContracts
{
    #region Create / update / delete backup

    /// <summary>
    /// Has no constructor, so ProtectionGroup and Policy are null until the caller sets them.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmCreateBackupRequest : SmRequest
    {
        [DataMember(Order = 0)]
        public SmProtectionGroup ProtectionGroup { get; set; }

        [DataMember(Order = 1)]
        public SmPolicy Policy { get; set; }

        [DataMember(Order = 2)]
        public string BackupName { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmCreateBackupResponse : SmResponse
    {
    }

    /// <summary>
    /// Renames a backup (NewBackupName, optionally its snapshots too) or updates where it is
    /// mounted.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmUpdateBackupRequest : SmRequest
    {
        public SmUpdateBackupRequest()
        {
            // Starts as an empty SmBackup so its identity fields can be assigned directly, for
            // example request.Backup.BackupId = id.
            Backup = new SmBackup();
        }

        [DataMember(Order = 0)]
        public SmBackup Backup { get; set; }

        [DataMember(Order = 1)]
        public string NewBackupName { get; set; }

        [DataMember(Order = 2)]
        public bool RenameSnapShot { get; set; }

        /// <summary>
        /// AccessPath, DataStoreName and RdmFileName describe the mount location for the
        /// mount-update case and play no part in a rename.
        /// </summary>
        [DataMember(Order = 3)]
        public string AccessPath { get; set; }

        [DataMember(Order = 4)]
        public string DataStoreName { get; set; }

        [DataMember(Order = 5)]
        public string RdmFileName { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmUpdateBackupResponse : SmResponse
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmDeleteBackupsRequest : SmRequest
    {
        public SmDeleteBackupsRequest()
        {
            Backups = new List<SmBackup>();
        }

        [DataMember(Order = 0)]
        public List<SmBackup> Backups { get; set; }

        [DataMember(Order = 1)]
        public SmPolicy Policy { get; set; }

        /// <summary>
        /// DeleteSecondaryMetadata and CleanupSecondaryBackups are separate flags, and both default
        /// to false.
        /// </summary>
        [DataMember(Order = 2)]
        public bool DeleteSecondaryMetadata { get; set; }

        [DataMember(Order = 3)]
        public bool CleanupSecondaryBackups { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmDeleteBackupsResponse : SmResponse
    {
    }

    #endregion

    #region Backup phases on the plug-in

    /// <summary>
    /// The pre- and post-backup pairs add nothing to SmRequest and SmResponse.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmPreBackupRequest : SmRequest
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmPreBackupResponse : SmResponse
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmPostBackupRequest : SmRequest
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmPostBackupResponse : SmResponse
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetMetadataRequest : SmRequest
    {
        public SmGetMetadataRequest()
        {
            AppObjects = new List<SmObject>();
        }

        /// <summary>
        /// Entries are typed as SmObject, so a derived type has to be known to the serializer to
        /// travel in this list; an unknown derived type makes serialization fail.
        /// </summary>
        [DataMember(Order = 0)]
        public List<SmObject> AppObjects { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetMetadataResponse : SmResponse
    {
        /// <summary>
        /// No default is created, so this is null until the plug-in fills it in.
        /// </summary>
        [DataMember(Order = 0)]
        public SmBackup Backup { get; set; }
    }

    #endregion

    #region Backup repository

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmRegisterBackupRequest : SmRequest
    {
        /// <summary>
        /// SmBackupInfo itself creates a PrimaryBackup and an empty CoBackups list, but this member
        /// is null until it is assigned.
        /// </summary>
        [DataMember(Order = 0)]
        public SmBackupInfo BackupInfo { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmRegisterBackupResponse : SmResponse
    {
    }

    /// <summary>
    /// The KnownType and XmlInclude attributes let the base-typed BackupFilter carry an
    /// SmSqlBackupFilter or a Vsc_BackupFilter; without them both serializers reject a derived
    /// filter in that member.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    [KnownType(typeof(SmSqlBackupFilter))]
    [KnownType(typeof(Vsc_BackupFilter))]
    [XmlInclude(typeof(SmSqlBackupFilter))]
    [XmlInclude(typeof(Vsc_BackupFilter))]
    public class SmGetBackupRequest : SmRequest
    {
        public SmGetBackupRequest()
        {
            // Starts empty so that single fields can be set without creating an SmBackup first.
            Backup = new SmBackup();
        }

        [DataMember(Order = 0)]
        public SmBackup Backup { get; set; }

        /// <summary>
        /// Null by default, like BackupFilter; only Backup gets a default value.
        /// </summary>
        [DataMember(Order = 1)]
        public SmObject AppObject { get; set; }

        [DataMember(Order = 2)]
        public SmBackupFilter BackupFilter { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetBackupResponse : SmResponse
    {
        public SmGetBackupResponse()
        {
            Backups = new List<SmBackup>();
        }

        [DataMember(Order = 0)]
        public List<SmBackup> Backups { get; set; }
    }

    /// <summary>
    /// The details pair has no members beyond its base types.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetBackupDetailsRequest : SmRequest
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetBackupDetailsResponse : SmResponse
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetArchivedDetailsRequest : SmRequest
    {
        public SmGetArchivedDetailsRequest()
        {
            AppObjects = new List<SmObject>();
        }

        /// <summary>
        /// Items are typed as SmObject, so the same known-type rule as in SmGetMetadataRequest
        /// applies.
        /// </summary>
        [DataMember(Order = 0)]
        public List<SmObject> AppObjects { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetArchivedDetailsResponse : SmResponse
    {
        public SmGetArchivedDetailsResponse()
        {
            ArchivedDetails = new List<SmArchivedDetail>();
        }

        /// <summary>
        /// Holds SmArchivedDetail items, each with its own Secondaries list of snapshot locators.
        /// </summary>
        [DataMember(Order = 0)]
        public List<SmArchivedDetail> ArchivedDetails { get; set; }
    }

    #endregion

    #region Mounts

    /// <summary>
    /// The register, get and delete mount pairs all add nothing to their base types.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmRegisterMountRequest : SmRequest
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmRegisterMountResponse : SmResponse
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetMountRequest : SmRequest
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetMountResponse : SmResponse
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmDeleteMountRequest : SmRequest
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmDeleteMountResponse : SmResponse
    {
    }

    #endregion
}

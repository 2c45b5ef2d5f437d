/*
 * Defines the messages for migrating legacy jobs through a plug-in: whether the product is found,
 * which resources can and cannot be migrated for a target schema version, the proposed protection
 * groups, the backups grouped by dataset, and marking resources migrated and finishing. Each
 * request derives from SmMigrationRequest and each response from SmResponse. All are data
 * contracts in the empty XML namespace with explicit member Order. The proposed datasets from
 * SmGetProposedMigrationResponse go back into SmGetMigratableBackupsRequest, so those two calls
 * run in that order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts.Migration
{
    /// <summary>
    /// Base of the migration requests; the plug-in code picks the plug-in that migrates.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmMigrationRequest : SmRequest
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmCanMigrateRequest : SmMigrationRequest
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmCanMigrateResponse : SmResponse
    {
        /// <summary>
        /// A plain bool, so a response that never sets it reads as false, the same as not found.
        /// </summary>
        [DataMember(Order = 0)]
        public bool ProductFound { get; set; }
    }

    /// <summary>
    /// A resource that cannot be migrated and why.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmNonMigratableData
    {
        /// <summary>
        /// Name, FailureReason and Description are free-form strings written in that order.
        /// </summary>
        [DataMember(Order = 0)]
        public string Name { get; set; }

        [DataMember(Order = 1)]
        public string FailureReason { get; set; }

        [DataMember(Order = 2)]
        public string Description { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetMigratableResourcesRequest : SmMigrationRequest
    {
        /// <summary>
        /// It is a string, so no format or range of the version is checked here.
        /// </summary>
        [DataMember(Order = 0)]
        public string TargetSchemaVersion { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetMigratableResourcesResponse : SmResponse
    {
        /// <summary>
        /// Both lists start empty so a handler can add to them; a deserialized response skips this
        /// constructor, so a list missing from the message stays null.
        /// </summary>
        public SmGetMigratableResourcesResponse()
        {
            MigratableResources = new List<SmObject>();
            NonMigratableResources = new List<SmNonMigratableData>();
        }

        [DataMember(Order = 0)]
        public List<SmObject> MigratableResources { get; set; }

        [DataMember(Order = 1)]
        public List<SmNonMigratableData> NonMigratableResources { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetProposedMigrationRequest : SmMigrationRequest
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetProposedMigrationResponse : SmResponse
    {
        public SmGetProposedMigrationResponse()
        {
            ProposedDatasets = new List<SmProtectionGroup>();
        }

        /// <summary>
        /// One protection group per legacy job, with the policies made from it; a client passes
        /// them back in SmGetMigratableBackupsRequest.ProposedDatasets.
        /// </summary>
        [DataMember(Order = 0)]
        public List<SmProtectionGroup> ProposedDatasets { get; set; }
    }

    /// <summary>
    /// The backups of one dataset that can be migrated.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmMigratableBackupGroup
    {
        /// <summary>
        /// Starts the backup list empty; ProtectionGroup stays null until set.
        /// </summary>
        public SmMigratableBackupGroup()
        {
            SmBackup = new List<SmBackup>();
        }

        [DataMember(Order = 0)]
        public SmProtectionGroup ProtectionGroup { get; set; }

        [DataMember(Order = 1)]
        public List<SmBackup> SmBackup { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetMigratableBackupsRequest : SmMigrationRequest
    {
        /// <summary>
        /// Starts empty; a client fills it with the ProposedDatasets it received.
        /// </summary>
        public SmGetMigratableBackupsRequest()
        {
            ProposedDatasets = new List<SmProtectionGroup>();
        }

        [DataMember(Order = 0)]
        public List<SmProtectionGroup> ProposedDatasets { get; set; }

        [DataMember(Order = 1)]
        public bool OrphanedBackups { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetMigratableBackupsResponse : SmResponse
    {
        public SmGetMigratableBackupsResponse()
        {
            BackupGroups = new List<SmMigratableBackupGroup>();
        }

        [DataMember(Order = 0)]
        public List<SmMigratableBackupGroup> BackupGroups { get; set; }
    }

    /// <summary>
    /// The mark and done requests and their responses declare no members, so the message type alone
    /// selects the step.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmMarkResourcesMigratedRequest : SmMigrationRequest
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmMarkResourcesMigratedResponse : SmResponse
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmDoneMigrationRequest : SmMigrationRequest
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmDoneMigrationResponse : SmResponse
    {
    }
}

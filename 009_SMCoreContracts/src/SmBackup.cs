using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// A file of an application resource (database file, log file or folder) by its path.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmAppFile : SmObject
    {
        [DataMember(Order = 0)]
        public string Path { get; set; }
    }

    /// <summary>
    /// Application files that lie on one storage footprint.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmAppFileStorageGroup : SmObject
    {
        public SmAppFileStorageGroup()
        {
            Files = new List<SmAppFile>();
        }

        [DataMember(Order = 0)]
        public SDStorageFootprint StorageFootPrint { get; set; }

        [DataMember(Order = 1)]
        public List<SmAppFile> Files { get; set; }
    }

    /// <summary>
    /// One snapshot of a backup and the application files it holds.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmSnapshotInfo
    {
        public SmSnapshotInfo()
        {
            SnapshotLocator = new SmSnapshotLocator();
        }

        [DataMember(Order = 0)]
        public SmSnapshotLocator SnapshotLocator { get; set; }

        [DataMember(Order = 1)]
        public List<SmAppFile> AppFiles { get; set; }

        /// <summary>
        /// Names the snapshot by storage system, volume and snapshot name
        /// ("system:volume:snapshot"), taken from the first snapshot entry of the locator.
        /// </summary>
        public string GetStorageInfo()
        {
            if (SnapshotLocator == null)
            {
                return string.Empty;
            }
            SmSnapshotLocatorInfo info = SnapshotLocator.SnapshotInfos == null ? null : SnapshotLocator.SnapshotInfos.FirstOrDefault();
            return string.Format("{0}:{1}:{2}",
                info == null ? string.Empty : info.Storage,
                info == null ? string.Empty : info.Volume,
                SnapshotLocator.SnapshotName);
        }
    }

    /// <summary>
    /// Outcome of verifying a backed-up component.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmVerificationResult
    {
        public SmVerificationResult()
        {
        }

        public SmVerificationResult(string message, SmVerificatinResultEnum result)
        {
            Message = message;
            VerificationResult = result;
        }

        [DataMember(Order = 0)]
        public SmVerificatinResultEnum VerificationResult { get; set; }

        [DataMember(Order = 1)]
        public string Message { get; set; }
    }

    /// <summary>
    /// A backed-up resource with its result and the snapshots that hold it.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    [KnownType(typeof(SmSqlBackupComponentInfo))]
    [XmlInclude(typeof(SmSqlBackupComponentInfo))]
    [KnownType(typeof(SmSqlDb))]
    [XmlInclude(typeof(SmSqlDb))]
    [KnownType(typeof(SmSQLServerInstance))]
    [XmlInclude(typeof(SmSQLServerInstance))]
    public class SmBackupComponentInfo
    {
        public SmBackupComponentInfo()
        {
            SmSnapshots = new List<SmSnapshotInfo>();
        }

        [DataMember(Order = 0)]
        public SmObject ComponentObject { get; set; }

        [DataMember(Order = 1)]
        public SMResult Result { get; set; }

        [DataMember(Order = 2)]
        public List<SmSnapshotInfo> SmSnapshots { get; set; }

        [DataMember(Order = 3)]
        public bool IsSecondary { get; set; }

        [DataMember(Order = 4)]
        public SmVerificationResult BackupVerifyResult { get; set; }

        [DataMember(Order = 5)]
        public string MetaObject { get; set; }

        /// <summary>
        /// For a component on secondary storage: whether its primary snapshot is gone.
        /// </summary>
        [DataMember(Order = 6)]
        public bool IsPrimaryDeleted { get; set; }
    }

    /// <summary>
    /// A SQL Server backup file (full or log) with its log sequence range.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmSqlBackupInfo
    {
        [DataMember(Order = 0)]
        public string Name { get; set; }

        [DataMember(Order = 1)]
        public string Path { get; set; }

        [DataMember(Order = 2)]
        public string AlternatePath { get; set; }

        [DataMember(Order = 3)]
        public string DateCreated { get; set; }

        [DataMember(Order = 4)]
        public DateTime? StartTime { get; set; }

        [DataMember(Order = 5)]
        public DateTime? EndTime { get; set; }

        [DataMember(Order = 6)]
        public decimal FirstLSN { get; set; }

        [DataMember(Order = 7)]
        public decimal LastLSN { get; set; }

        [DataMember(Order = 8)]
        public string FirstRecoveryForkId { get; set; }

        [DataMember(Order = 9)]
        public string LastRecoveryForkId { get; set; }

        /// <summary>
        /// Base64 text of the VDI backup stream.
        /// </summary>
        [DataMember(Order = 10)]
        public string VdiStream { get; set; }
    }

    /// <summary>
    /// A backed-up SQL Server database with its full backup and its log backups.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmSqlBackupComponentInfo : SmBackupComponentInfo
    {
        public SmSqlBackupComponentInfo()
        {
            LogBackups = new List<SmSqlBackupInfo>();
        }

        [DataMember(Order = 0)]
        public SmSqlBackupInfo FullBackup { get; set; }

        [DataMember(Order = 1)]
        public List<SmSqlBackupInfo> LogBackups { get; set; }
    }

    /// <summary>
    /// A backup: its identity, the policy and dataset it was taken for, its times and components.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    [KnownType(typeof(Vsc_Backup))]
    [XmlInclude(typeof(Vsc_Backup))]
    public class SmBackup : SmObject
    {
        public SmBackup()
        {
            BackupComponents = new List<SmBackupComponentInfo>();
        }

        [DataMember(Order = 0)]
        public string BackupId { get; set; }

        [DataMember(Order = 1)]
        public string BackupName { get; set; }

        [DataMember(Order = 2)]
        public string BackupType { get; set; }

        [DataMember(Order = 3)]
        public DateTime? BackupTime { get; set; }

        [DataMember(Order = 4)]
        public DateTime? Startime { get; set; }

        [DataMember(Order = 5)]
        public DateTime? Endtime { get; set; }

        [DataMember(Order = 6)]
        public long? JobId { get; set; }

        [DataMember(Order = 7)]
        public string PolicyName { get; set; }

        [DataMember(Order = 8)]
        public string ProtectionGroupName { get; set; }

        [DataMember(Order = 9)]
        public string MetaObject { get; set; }

        [DataMember(Order = 10)]
        public string VerifyResultSummary { get; set; }

        [DataMember(Order = 11)]
        public List<SmBackupComponentInfo> BackupComponents { get; set; }
    }

    /// <summary>
    /// A backup with the backups taken together with it (for example of the virtual machines).
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmBackupInfo
    {
        public SmBackupInfo()
        {
            PrimaryBackup = new SmBackup();
            CoBackups = new List<SmBackup>();
        }

        [DataMember(Order = 0)]
        public SmBackup PrimaryBackup { get; set; }

        [DataMember(Order = 1)]
        public List<SmBackup> CoBackups { get; set; }
    }

    /// <summary>
    /// Selects backups by plug-in and by primary or secondary storage.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    [KnownType(typeof(SmSqlBackupFilter))]
    [KnownType(typeof(Vsc_BackupFilter))]
    [XmlInclude(typeof(SmSqlBackupFilter))]
    [XmlInclude(typeof(Vsc_BackupFilter))]
    public class SmBackupFilter
    {
        [DataMember(Order = 0)]
        public SmPluginCode PluginCode { get; set; }

        [DataMember(Order = 1)]
        public bool IsSecondary { get; set; }
    }

    /// <summary>
    /// A primary snapshot and its archived copy on secondary storage.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmArchivedLocator
    {
        [DataMember(Order = 0)]
        public SnapshotLocator PrimaryLocator { get; set; }

        [DataMember(Order = 1)]
        public SnapshotLocator SecondaryLocator { get; set; }
    }

    /// <summary>
    /// The secondary copies found for a resource.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmArchivedDetail
    {
        public SmArchivedDetail()
        {
            Secondaries = new List<SnapshotLocator>();
        }

        [DataMember(Order = 0)]
        public List<SnapshotLocator> Secondaries { get; set; }
    }

    /// <summary>
    /// A mount of a backup; the plug-ins derive their own mount records from it.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    [KnownType(typeof(Vsc_Mount))]
    public class SmMount : SmObject
    {
    }
}

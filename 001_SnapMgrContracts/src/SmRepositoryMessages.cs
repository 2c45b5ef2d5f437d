/*
 * Messages for protecting, listing and recovering the repository database, and for reporting the
 * host after a repository migration. Unlike most other contracts in this document, nearly all
 * members are public fields marked [DataMember]. Every class here is also [Serializable] and sets
 * its contract namespace explicitly instead of deriving it from the CLR namespace.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmProtectRepositoryRequest : SmRequest
    {
        [DataMember]
        public string HostName;

        [DataMember]
        public string Path;

        [DataMember]
        public SmSchedulerType ScheduleType;

        [DataMember]
        public SmObject SnapCenterDb;

        [DataMember]
        public SmAuthMode? SchedulerType;

        /// <summary>
        /// These nullable members may be left null when no value is supplied. ScheduleType is a
        /// plain enum, so it always has a value, its default if unset.
        /// </summary>
        [DataMember]
        public DateTime? StartTime;

        [DataMember]
        public DateTime? EndTime;

        [DataMember]
        public int? RetentionCount;

    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmRecoveryRepositoryRequest : SmRequest
    {
        [DataMember]
        public string BackupName;

        [DataMember]
        public string Path;

        [DataMember]
        public SmObject SnapCenterDb;

        /// <summary>
        /// A property rather than a field, but still part of the contract because of its
        /// [DataMember].
        /// </summary>
        [DataMember]
        public SmBackupInfo BackupInfo { get; set; }

    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmRepositoryBackupRequest : SmRequest
    {
        [DataMember]
        public string Path;

    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmRepositoryBackupResponse : SmResponse
    {
        #region Constructors
        /// <summary>
        /// Creates the list in the constructor, so a new response starts with zero backup entries
        /// rather than null.
        /// </summary>
        public SmRepositoryBackupResponse() { RepositoryBackupList = new List<string>(); }
        #endregion
        #region Public Members

        [DataMember]
        public List<string> RepositoryBackupList;
        #endregion
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmMigrateScRepositoryResponse : SmResponse
    {
        #region Public Members

        [DataMember]
        public string HostName;
        #endregion
    }
}

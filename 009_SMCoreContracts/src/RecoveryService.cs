namespace SMCoreContracts {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents alternate path.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmAlternatePath {
        /// <summary>
        /// Source path.
        /// </summary>
        [DataMember(Order = 0)]
        public SmPath SourcePath { get; set; }

        /// <summary>
        /// Destination path.
        /// </summary>
        [DataMember(Order = 1)]
        public SmPath DestinationPath { get; set; }
    }

    /// <summary>
    /// Represents path.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmPath {
        /// <summary>
        /// File path.
        /// </summary>
        [DataMember(Order = 0)]
        public string Path { get; set; }
    }

    /// <summary>
    /// Restores an object from a collection of backups or an individual backup. Restoring from a collection provides for point-in-time recovery of all files under
    /// a host and restoring from an individual backup provides for restoring individual Dataset and object files.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmRecoveryRequest : SmRequest {
        /// <summary>
        /// Initializes a new instance of the <see cref="SmRecoveryRequest"/> class.
        /// </summary>
        public SmRecoveryRequest() {
            // All three lists start empty, so a request built in code can be filled with Add calls
            // without null checks. The other reference members, such as AppObject, BackupInfo and
            // Configuration, stay null until assigned. The bool flags start false, so
            // verification, email, EMS and AutoSupport on failure are all off by default.
            this.AlternatePaths = new List<SmAlternatePath>();
            this.ArchivedLocators = new List<SmArchivedLocator>();
            this.RestoreComponentInfos = new List<SmBackupComponentInfo>();
        }

        /// <summary>
        /// Backup verification flag.
        /// </summary>
        [DataMember(Order = 0)]
        public bool VerifySnapshots { get; set; }

        /// <summary>
        /// List of alternate paths.
        /// </summary>
        [DataMember(Order = 1)]
        public List<SmAlternatePath> AlternatePaths { get; set; }

        /// <summary>
        /// Object that should be recovered.
        /// </summary>
        [DataMember(Order = 2)]
        public SmObject AppObject { get; set; }

        /// <summary>
        /// Backup objects that needs to be recovered.
        /// </summary>
        [DataMember(Order = 3)]
        public SmBackupInfo BackupInfo { get; set; }

        /// <summary>
        /// Backup components to be restored.
        /// </summary>
        [DataMember(Order = 4)]
        public List<SmBackupComponentInfo> RestoreComponentInfos { get; set; }

        /// <summary>
        /// Backup configuration.
        /// </summary>
        [DataMember(Order = 5)]
        public SmRestoreConfiguration Configuration { get; set; }

        /// <summary>
        /// Archived locator items.
        /// </summary>
        [DataMember(Order = 6)]
        public List<SmArchivedLocator> ArchivedLocators { get; set; }

        /// <summary>
        /// Indicates whether email should be sent after job completion.
        /// </summary>
        [DataMember(Order = 7)]
        public bool EnableEmail { get; set; }

        /// <summary>
        /// Specifies SMTP server.
        /// </summary>
        [DataMember(Order = 8)]
        public string EmailSMTPServer { get; set; }

        /// <summary>
        /// Specifies email sender address.
        /// </summary>
        [DataMember(Order = 9)]
        public string EmailFrom { get; set; }

        /// <summary>
        /// Specifies email recepients with ';' separated values.
        /// </summary>
        [DataMember(Order = 10)]
        public string EmailTo { get; set; }

        /// <summary>
        /// Specifies email subject.
        /// </summary>
        [DataMember(Order = 11)]
        public string EmailSubject { get; set; }

        /// <summary>
        /// Email notification preference for a job
        /// </summary>
        [DataMember(Order = 12)]
        public SmEmailNotificationPreference EmailNotificationPreference { get; set; }

        /// <summary>
        /// Indicates whether EMS is enabled.
        /// </summary>
        [DataMember(Order = 13)]
        public bool EnableEms { get; set; }

        /// <summary>
        /// Indicates whether AutoSupport is enabled.
        /// </summary>
        [DataMember(Order = 14)]
        public bool EnableAsupOnFailure { get; set; }
    }

    /// <summary>
    /// Represents recovery response.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmRecoveryResponse : SmResponse {
    }

    /// <summary>
    /// Operation to perform before restore.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmPreRestoreRequest : SmRequest {
        /// <summary>
        /// Backup components to be restored.
        /// </summary>
        [DataMember(Order = 0)]
        public List<SmBackupComponentInfo> RestoreComponentInfos { get; set; }

        /// <summary>
        /// Backup information.
        /// </summary>
        [DataMember(Order = 1)]
        public SmBackupInfo BackupInfo { get; set; }

        /// <summary>
        /// A list of restore scope.
        /// </summary>
        [DataMember(Order = 2)]
        public SmRestoreContext RestoreContext { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SmPreRestoreRequest"/> class.
        /// </summary>
        public SmPreRestoreRequest() {
            // Only RestoreComponentInfos is created here. BackupInfo and RestoreContext stay null
            // until the caller sets them.
            this.RestoreComponentInfos = new List<SmBackupComponentInfo>();
        }
    }

    /// <summary>
    /// Represents pre restore response.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmPreRestoreResponse : SmResponse {
        /// <summary>
        /// A list of restore scope.
        /// </summary>
        [DataMember(Order = 0)]
        public SmRestoreContext RestoreContext { get; set; }
    }

    /// <summary>
    /// Represents restore scope.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmRestoreScope {
        /// <summary>
        /// Source snapshot to restore
        /// </summary>
        [DataMember(Order = 0)]
        public SmSnapshotInfo SourceSnapshotInfo { get; set; }

        /// <summary>
        /// Restore mode.
        /// </summary>
        [DataMember(Order = 1)]
        public SmRestoreMode RestoreMode { get; set; }

        /// <summary>
        /// Destination Snapshot info. If restore mode is RestoreInPlace, this should not be provided. If restore mode is Alternate Path, every source file path is replaced with provided alternate path in destination snapshot.
        /// </summary>
        [DataMember(Order = 2)]
        public SmSnapshotInfo DestinationSnapshotInfo { get; set; }
    }

    /// <summary>
    /// Represents a restore context that contains information about restore properties and restore scopes.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmRestoreContext {
        /// <summary>
        /// Restore properties.
        /// </summary>
        [DataMember(Order = 0)]
        public SmKeyValueCollection Properties { get; set; }

        /// <summary>
        /// A list of restore scopes.
        /// </summary>
        [DataMember(Order = 1)]
        public List<SmRestoreScope> RestoreScopes { get; set; }

        /// <summary>
        /// Configuration is serialized third, after Properties and RestoreScopes. The constructor
        /// does not create it, so it is null unless assigned. It uses the same
        /// SmRestoreConfiguration type as SmRecoveryRequest.Configuration.
        /// </summary>
        [DataMember(Order = 2)]
        public SmRestoreConfiguration Configuration { get; set; }

        /// <summary>
        /// Initializes a new instance of the SmRestoreContext class.
        /// </summary>
        public SmRestoreContext() {
            // Properties and RestoreScopes are non-null on construction, so code that fills a new
            // context can add to both directly. A context read from a message without these
            // elements has them null, because the constructor is not run.
            this.Properties = new SmKeyValueCollection();
            this.RestoreScopes = new List<SmRestoreScope>();
        }
    }

    /// <summary>
    /// Represents restore operation.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmRestoreRequest : SmRequest {
        /// <summary>
        /// Backup components to be restored.
        /// </summary>
        [DataMember(Order = 0)]
        public List<SmBackupComponentInfo> RestoreComponentInfos { get; set; }

        /// <summary>
        /// Restore Backup information.
        /// </summary>
        [DataMember(Order = 1)]
        public SmBackupInfo BackupInfo { get; set; }

        /// <summary>
        /// A list of restore scope.
        /// </summary>
        [DataMember(Order = 2)]
        public SmRestoreContext RestoreContext { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SmRestoreRequest"/> class.
        /// </summary>
        public SmRestoreRequest() {
            // Only the component list is created, as in the pre-restore request. BackupInfo and
            // RestoreContext stay null until set.
            this.RestoreComponentInfos = new List<SmBackupComponentInfo>();
        }
    }

    /// <summary>
    /// Represents restore response.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmRestoreResponse : SmResponse {
        /// <summary>
        /// A list of restore scope.
        /// </summary>
        [DataMember(Order = 0)]
        public SmRestoreContext RestoreContext { get; set; }
    }

    /// <summary>
    /// Represents post restore.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmPostRestoreRequest : SmRequest {
        /// <summary>
        /// Restore components
        /// </summary>
        [DataMember(Order = 0)]
        public List<SmBackupComponentInfo> RestoreComponentInfos { get; set; }

        /// <summary>
        /// Restore backup information.
        /// </summary>
        [DataMember(Order = 1)]
        public SmBackupInfo BackupInfo { get; set; }

        /// <summary>
        /// A list of restore scope.
        /// </summary>
        [DataMember(Order = 2)]
        public SmRestoreContext RestoreContext { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SmPostRestoreRequest"/> class.
        /// </summary>
        public SmPostRestoreRequest() {
            // Same construction rule as the pre-restore and restore requests: only
            // RestoreComponentInfos is non-null.
            this.RestoreComponentInfos = new List<SmBackupComponentInfo>();
        }
    }

    /// <summary>
    /// Represents post restore response.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmPostRestoreResponse : SmResponse {
        /// <summary>
        /// A list of restore scope.
        /// </summary>
        [DataMember(Order = 0)]
        public SmRestoreContext RestoreContext { get; set; }
    }

    /// <summary>
    /// Represents restore snapshot request.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmRestoreFileRequest : SmRequest {
        /// <summary>
        /// Initializes a new instance of the <see cref="SmRestoreFileRequest"/> class.
        /// </summary>
        public SmRestoreFileRequest() {
            // StorageSystemResources starts empty. BackupId is a non-nullable long, so it is 0
            // until set, and SnapshotName is null.
            this.StorageSystemResources = new List<SDStorageResource>();
        }

        /// <summary>
        /// Gets and sets Backup identifier.
        /// </summary>
        [DataMember(Order = 0)]
        public long BackupId { get; set; }

        /// <summary>
        /// Gets and sets storage system resources.
        /// </summary>
        [DataMember(Order = 1)]
        public List<SDStorageResource> StorageSystemResources { get; set; }

        /// <summary>
        /// Gets and sets snapshot name.
        /// </summary>
        [DataMember(Order = 2)]
        public string SnapshotName { get; set; }
    }

    /// <summary>
    /// Represents restore file response.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmRestoreFileResponse : SmResponse {
    }

    /// <summary>
    /// Represents restore validation request.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmValidateRestoreRequest : SmRequest {
        /// <summary>
        /// Backup configuration.
        /// </summary>
        [DataMember(Order = 0)]
        public SmConfiguration Configuration { get; set; }

        /// <summary>
        /// Backup To restore for validation.
        /// </summary>
        [DataMember(Order = 1)]
        public SmBackupInfo BackupInfo { get; set; }
    }

    /// <summary>
    /// Represents restore validation response.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmValidateRestoreResponse : SmResponse {
    }

    /// <summary>
    /// Represents restore post restore cleanup request.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmPostRestoreCleanupRequest : SmRequest {
    }

    /// <summary>
    /// Represents restore post restore cleanup response.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmPostRestoreCleanupResponse : SmResponse {
    }

    /// <summary>
    /// Names one restored snapshot by storage volume, snapshot name and storage system.
    /// </summary>
    public class RestoreSnapshotResult : SDMessage {
        public string StorageVolume { get; set; }
        public string Snapshot { get; set; }
        public string StorageSystem { get; set; }
        /// <summary>
        /// Declaring the three-argument constructor removes the implicit parameterless one. This
        /// empty constructor keeps a public default constructor for code and serializers that need
        /// it. All three properties stay null.
        /// </summary>
        public RestoreSnapshotResult() {
        }
        /// <summary>
        /// Stores the values as given, null or empty included. ToString skips any that are null or
        /// empty.
        /// </summary>
        public RestoreSnapshotResult(string storageVolume, string snapshotName, string storageSystem) {
            this.StorageVolume = storageVolume;
            this.Snapshot = snapshotName;
            this.StorageSystem = storageSystem;
        }

        /// <summary>
        /// Builds a one-line summary from the non-empty parts only. Example: ("vol1", "snap1",
        /// "sys1") gives " Volume: vol1, Snapshot: snap1, StorageSystem: sys1". With all three
        /// empty the result is an empty string. The leading space and the comma separators are
        /// fixed in each fragment, so a missing volume makes the text begin with ", Snapshot:".
        /// </summary>
        public override string ToString() {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if (!string.IsNullOrEmpty(this.StorageVolume))
                sb.Append(" Volume: " + this.StorageVolume);
            if (!string.IsNullOrEmpty(this.Snapshot))
                sb.Append(", Snapshot: " + this.Snapshot);
            if (!string.IsNullOrEmpty(this.StorageSystem))
                sb.Append(", StorageSystem: " + this.StorageSystem);
            return sb.ToString();
        }
    }

    /// <summary>
    /// Collects per-snapshot results together with one overall SDMessage. It derives from
    /// SmResponseBase, unlike the SmResponse-based contracts above.
    /// </summary>
    public class RestoreSnapshotResponse : SmResponseBase {
        public SDMessage Result { get; set; }

        public List<RestoreSnapshotResult> SnapshotResults { get; set; }

        /// <summary>
        /// The default constructor makes both members non-null: an empty SDMessage and an empty
        /// result list.
        /// </summary>
        public RestoreSnapshotResponse() {
            Result = new SDMessage();
            SnapshotResults = new List<RestoreSnapshotResult>();
        }

        /// <summary>
        /// message is stored as given and may be null. In that case ToString omits the Details
        /// line.
        /// </summary>
        public RestoreSnapshotResponse(SDMessage message) {
            Result = message;
            SnapshotResults = new List<RestoreSnapshotResult>();
        }

        /// <summary>
        /// The list is kept by reference, not copied, so later changes the caller makes to results
        /// show here. A null list is accepted, and ToString then writes no result lines.
        /// </summary>
        public RestoreSnapshotResponse(List<RestoreSnapshotResult> results, SDMessage message) {
            this.SnapshotResults = results;
            Result = message;
        }

        /// <summary>
        /// Writes one line per snapshot result, then one Details line for Result, each ending in CR
        /// LF. Example for one result ("vol1", "snap1", null): "Restore Snapshot Result on  Volume:
        /// vol1, Snapshot: snap1", then the Details line. The double space comes from the leading
        /// space in RestoreSnapshotResult.ToString. With no results and a null Result, the text is
        /// empty.
        /// </summary>
        public override string ToString() {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            if (this.SnapshotResults != null && this.SnapshotResults.Count() > 0) {
                foreach (RestoreSnapshotResult snapshotResult in this.SnapshotResults) {
                    stringBuilder.Append(string.Format("Restore Snapshot Result on {0}\r\n", snapshotResult.ToString()));
                }
            }
            // string.Format writes a null Message as an empty string. ID, LogLevel and SDError are
            // turned into strings with ToString before formatting.
            if(Result != null)
                stringBuilder.Append(string.Format("Details: ID={0}, LogLevel={1}, SDError={2}, Message={3}\r\n", Result.ID.ToString(), Result.LogLevel.ToString(), Result.SDError.ToString(), Result.Message));
            return stringBuilder.ToString();
        }
    }
}

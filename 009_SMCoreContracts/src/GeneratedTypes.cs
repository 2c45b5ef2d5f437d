/*
 * Defines the data contracts for SQL Server objects (availability groups, replicas, instances,
 * databases and file groups), for SQL backup and restore settings, and for the request and
 * response messages of plugin management. File listing and storage-footprint assignment run
 * downward from availability group to replica, then to instance, then to each database. Only
 * SmSqlDb holds paths and does real work; the other levels just combine or forward the results. A
 * caller passes a list of candidate storage groups to SetStorageFootprint, and each database sorts
 * its own files into them by longest matching path prefix. The results are read back through
 * GetStorageFootprint.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace SMCoreContracts
{
    /// <summary>
    /// Replica of an availability group; it holds no files itself and hands both file listing and
    /// footprint assignment to its Instance.
    /// </summary>
    [Serializable]
    [DataContract(Namespace="")]
    public class SmSqlAvailabilityGroupReplica: SmObject
    {
        
        [DataMember(Order=0)]
        public int BackupPriority { get; set; }
        
        [DataMember(Order=1)]
        public SmEnumAgFailoverMode FailoverMode { get; set; }
        
        [DataMember(Order=2)]
        public SmEnumAgAvailabilityMode AvailabilityMode { get; set; }
        
        [DataMember(Order=3)]
        public SmEnumAgReadableSecondary ReadableSecondary { get; set; }
        
        [DataMember(Order=4)]
        public SmSQLServerInstance Instance { get; set; }
        
        [DataMember(Order=5)]
        public bool IsSelectable { get; set; }
        
        public override List<SmAppFile> GetFileList(SmGetFileListOption option = SmGetFileListOption.ALL)
        {
            var appFiles = new List<SmAppFile>();
            // A replica with no Instance gives an empty list rather than null, so callers
            // combining many replicas can always AddRange the result.
            if (Instance == null) return appFiles;
            appFiles.AddRange(Instance.GetFileList(option));
            return appFiles;
        }

        public override void SetStorageFootprint(List<SmAppFileStorageGroup> appFileStorageGroups, SmGetFileListOption option = SmGetFileListOption.ALL)
        {
            // With no Instance there are no databases to assign, so the call does nothing.
            if (Instance == null) return;
            Instance.SetStorageFootprint(appFileStorageGroups, option);
        }
    }
    
    /// <summary>
    /// Entry point of the downward chain: replicas are visited in list order and their results are
    /// joined with no de-duplication, so files reached through two replicas appear twice.
    /// </summary>
    [Serializable]
    [DataContract(Namespace="")]
    public class SmSqlAvailabilityGroup: SmObject
    {
        /// <summary>
        /// The empty list lets new objects be walked at once; the data contract serializer does not
        /// run constructors, so received objects still depend on the null checks below.
        /// </summary>
        public SmSqlAvailabilityGroup()
        {
            Replicas = new List<SmSqlAvailabilityGroupReplica>();
        }
        [DataMember(Order=0)]
        public List<SmSqlAvailabilityGroupReplica> Replicas { get; set; }

        [DataMember(Order = 1)]
        public string Owner { get; set; }

        public override List<SmAppFile> GetFileList(SmGetFileListOption option = SmGetFileListOption.ALL)
        {
            var appFiles = new List<SmAppFile>();
            if (Replicas == null) return appFiles;
            // Each replica's result is appended in replica order, so the list keeps the replica,
            // then database, then file order.
            Replicas.ForEach(replica => appFiles.AddRange(replica.GetFileList(option)));
            return appFiles;
        }

        public override void SetStorageFootprint(List<SmAppFileStorageGroup> appFileStorageGroups, SmGetFileListOption option = SmGetFileListOption.ALL)
        {
            if (Replicas == null) return;
            // Every replica gets the same candidate list; SmSqlDb only reads that list, and each
            // database builds its own groups from it.
            Replicas.ForEach(replica => replica.SetStorageFootprint(appFileStorageGroups, option));
        }
    }
    
    /// <summary>
    /// SQL Server instance whose file list is its databases' file lists joined in database order.
    /// </summary>
    [Serializable]
    [DataContract(Namespace="")]
    public class SmSQLServerInstance: SmObject
    {
        [DataMember(Order=0)]
        public string Version { get; set; }
        
        [DataMember(Order=1)]
        public string ServiceState { get; set; }
        
        [DataMember(Order=2)]
        public bool IsHadrEnabled { get; set; }
        
        [DataMember(Order=3)]
        public bool IsClustered { get; set; }
        
        [DataMember(Order=4)]
        public List<SmSqlDb> Databases { get; set; }

        [DataMember(Order = 5)]
        public string Owner { get; set; }

        [DataMember(Order=6)]
        public bool IsSelectable { get; set; }

        [DataMember(Order=7)]
        public int Reason { get; set; }

        [DataMember(Order=8)]
        public string ClusterGroup { get; set; }

        /// <summary>
        /// Starts with an empty database list so new instances can be walked before any database is
        /// added.
        /// </summary>
        public SmSQLServerInstance()
        {
            Databases = new List<SmSqlDb>();
        }

        public override List<SmAppFile> GetFileList(SmGetFileListOption option = SmGetFileListOption.ALL)
        {
            var appFiles = new List<SmAppFile>();
            if (Databases == null) return appFiles;
            // The option is passed through unchanged, so it is each database that decides which
            // paths count.
            Databases.ForEach(database => appFiles.AddRange(database.GetFileList(option)));
            return appFiles;
        }

        public override void SetStorageFootprint(List<SmAppFileStorageGroup> appFileStorageGroups, SmGetFileListOption option = SmGetFileListOption.ALL)
        {
            if (Databases == null) return;
            // Each database replaces its own AppFileStorageGroups, so after this call every
            // database reflects the same candidate list.
            Databases.ForEach(database => database.SetStorageFootprint(appFileStorageGroups, option));
        }
    }
    
    /// <summary>
    /// The only type in the chain that holds paths and matches them to storage resources.
    /// </summary>
    [Serializable]
    [DataContract(Namespace="")]
    public class SmSqlDb: SmObject
    {
        [DataMember(Order=0)]
        public string DatabaseGUID { get; set; }
        
        [DataMember(Order=1)]
        public string SQLInstance { get; set; }
        
        [DataMember(Order=2)]
        public SmEnumDbStatus DbStatus { get; set; }
        
        [DataMember(Order=3)]
        public SmEnumDbAccess DbAccess { get; set; }
        
        [DataMember(Order=4)]
        public bool IsSystemDb { get; set; }
        
        [DataMember(Order=5)]
        public bool IsSimpleRecoveryMode { get; set; }
        
        [DataMember(Order=6)]
        public bool IsSelectable { get; set; }
        
        [DataMember(Order=7)]
        public List<SmSqlFileGroup> SqlDbFileGroups { get; set; }
        
        /// <summary>
        /// Log files are kept apart from the file groups but are listed together with them under
        /// SMSQL_DATABASE_FILES.
        /// </summary>
        [DataMember(Order=8)]
        public List<SmAppFile> SqlDbLogFiles { get; set; }
        
        /// <summary>
        /// Result of SetStorageFootprint: one entry for each matched storage resource, holding the
        /// files placed on it.
        /// </summary>
        [DataMember(Order=9)]
        public List<SmAppFileStorageGroup> AppFileStorageGroups { get; set; }

        [DataMember(Order = 10)]
        public string LogDirectory { get; set; }

        [DataMember(Order = 11)]
        public string AgName { get; set; }

        [DataMember(Order = 12)]
        public string Version { get; set; }

        [DataMember(Order=13)]
        public int VolumeGroupIndex { get; set; }

        [DataMember(Order = 14)]
        public bool IsSecondary
        {
            get; set;
        }

        public SmSqlDb()
        {
            SqlDbLogFiles = new List<SmAppFile>();
            SqlDbFileGroups = new List<SmSqlFileGroup>();
            AppFileStorageGroups = new List<SmAppFileStorageGroup>();
            // Defaults to -1 for objects built in code; a deserialized object gets the value
            // carried in the data instead.
            VolumeGroupIndex = -1;
        }
        
        /// <summary>
        /// Which sources are read depends on option: ALL reads all three, SMSQL_LOG_DIRECTORY reads
        /// only the log directory, SMSQL_DATABASE_FILES reads only file-group files then log files,
        /// and any other value gives an empty list.
        /// </summary>
        public override List<SmAppFile> GetFileList(SmGetFileListOption option = SmGetFileListOption.ALL)
        {
            var appFiles = new List<SmAppFile> ();

            if (option == SmGetFileListOption.ALL || option == SmGetFileListOption.SMSQL_LOG_DIRECTORY)
            {
                if (!string.IsNullOrEmpty(LogDirectory))
                {
                    // The log directory becomes a path-only entry, so it is matched to a storage
                    // resource just like a real file.
                    appFiles.Add(new SmAppFile { Path = LogDirectory });
                }
            }

            if (option == SmGetFileListOption.ALL || option == SmGetFileListOption.SMSQL_DATABASE_FILES) 
            {
                // Null file groups, or groups with a null AppFiles list, are skipped; files are
                // added group by group in list order, and log files after them.
                if (SqlDbFileGroups != null) SqlDbFileGroups.ForEach(sqlDbFileGroup => { if (sqlDbFileGroup.AppFiles != null) sqlDbFileGroup.AppFiles.ForEach(appFiles.Add); });
                if (SqlDbLogFiles != null) SqlDbLogFiles.ForEach (appFiles.Add);
            }
            
            return appFiles;
        }

        public override List<SDStorageFootprint> GetStorageFootprint()
        {
            var storageFootprints = new List<SDStorageFootprint>();
            // Before any SetStorageFootprint call, or after one that cleared the list, this gives
            // an empty list, never null.
            if (AppFileStorageGroups == null) return storageFootprints;
            // One footprint per group, so the count equals the number of distinct resources
            // matched by the last assignment.
            storageFootprints.AddRange(AppFileStorageGroups.Select(item => item.StorageFootPrint));
            return storageFootprints;
        }

        /// <summary>
        /// Places each selected file on the candidate resource whose name is the longest
        /// case-insensitive prefix of the file's path, then gathers the files by resource.
        /// </summary>
        public override void SetStorageFootprint(List<SmAppFileStorageGroup> appFileStorageGroups, SmGetFileListOption option = SmGetFileListOption.ALL)
        {
            // The same option as GetFileList is used, so only the selected kind of path is
            // assigned; with SMSQL_LOG_DIRECTORY only the log directory is placed.
            var allAppFiles = GetFileList(option);

            // When there are no candidates or no files, the method returns before the reset below,
            // so earlier AppFileStorageGroups stay in place.
            if (appFileStorageGroups == null || appFileStorageGroups.Count == 0 || 
                allAppFiles == null || allAppFiles.Count == 0) return;
            // Starts a fresh list, dropping groups made by earlier calls.
            AppFileStorageGroups = new List<SmAppFileStorageGroup>();
            allAppFiles.ForEach(
                file => 
                    {
                        SmAppFileStorageGroup _targetSmAppFileStorageGroup = null;
                        var length = 0; // want to store the longest matching pathnames, so that it can be used to identify SmAppFileStorageGroup
                        appFileStorageGroups.ForEach(item =>
                            {
                                // Example: with candidates "C:\" and "C:\SQL\Data" and the file
                                // "c:\sql\data\db.mdf", both match ignoring case over their own
                                // lengths, 3 then 11; 11 > 3, so the second wins. Because the test
                                // is strict, among equal-length matches the first candidate stays.
                                // A path shorter than the resource name compares unequal, so it
                                // never matches.
                                if (String.Compare(item.StorageFootPrint.HostResource.ResourceName, 0, file.Path, 0, item.StorageFootPrint.HostResource.ResourceName.Length, true) == 0 && item.StorageFootPrint.HostResource.ResourceName.Length > length)
                                {
                                    length = item.StorageFootPrint.HostResource.ResourceName.Length;
                                    _targetSmAppFileStorageGroup = item;
                                }
                            });
                        // A file that matches no candidate is left out of every group.
                        if (_targetSmAppFileStorageGroup == null) return;

                        // Groups are looked up by exact, case-sensitive resource name, so all
                        // files that land on the same candidate gather into one entry.
                        var smAppFileStorageGroup = AppFileStorageGroups.Find(item => item.StorageFootPrint.HostResource.ResourceName.Equals(_targetSmAppFileStorageGroup.StorageFootPrint.HostResource.ResourceName));
                        if (smAppFileStorageGroup != null)
                            smAppFileStorageGroup.Files.Add(file);
                        else
                        {
                            // The new group reuses the winning candidate's footprint but none of
                            // its files; only this database's files are added.
                            var newSmAppFileStorageGroup = new SmAppFileStorageGroup {StorageFootPrint = _targetSmAppFileStorageGroup.StorageFootPrint};
                            newSmAppFileStorageGroup.Files.Add(file);
                            AppFileStorageGroups.Add(newSmAppFileStorageGroup);
                        }
                    });
        }

    }
    
    /// <summary>
    /// Backup filter carrying SQL log-restore settings.
    /// </summary>
    [Serializable]
    [DataContract(Namespace="")]
    public class SmSqlBackupFilter: SmBackupFilter
    {
        public SmSqlBackupFilter()
        {
            // Filters created in code are tagged with the SMSQL plugin code; a deserialized filter
            // takes whatever the data holds.
            PluginCode = SmPluginCode.SMSQL;
        }
        
        [DataMember(Order=0)]
        public SmSqlLogRestoreType LogRestoreType { get; set; }
        
        [DataMember(Order=1)]
        public int LogCount { get; set; }

        [DataMember(Order=2)]
        public bool UtmRetention { get; set; }
    }
    
    /// <summary>
    /// The attributes let an SmSqlRestoreConfiguration be sent where this base type is expected,
    /// for both the XML and the data contract serializer.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(SmSqlRestoreConfiguration))]
    [KnownType(typeof(SmSqlRestoreConfiguration))]
    [DataContract(Namespace="")]
    public class SmRestoreConfiguration: SmConfiguration
    {
        
        [DataMember(Order=0)]
        public string PreScriptPath { get; set; }
        
        [DataMember(Order=1)]
        public string PreScriptArguments { get; set; }
        
        [DataMember(Order=2)]
        public string PostScriptPath { get; set; }
        
        [DataMember(Order=3)]
        public string PostScriptArguments { get; set; }
        
        /// <summary>
        /// Nullable, so a timeout that was not given stays distinct from a timeout of zero.
        /// </summary>
        [DataMember(Order=4)]
        public Nullable<int> ScriptTimeOut { get; set; }
    }
    
    /// <summary>
    /// Member orders start again at 0 here; the data contract serializer writes base members before
    /// derived ones, so the numbers do not clash with the base class.
    /// </summary>
    [Serializable]
    [DataContract(Namespace="")]
    public class SmSqlRestoreConfiguration: SmRestoreConfiguration
    {        
        [DataMember(Order=0)]
        public bool RestoreWhenOnline { get; set; }
        
        [DataMember(Order=1)]
        public bool RetainReplicationSettings { get; set; }
        
        [DataMember(Order=2)]
        public bool CreateTransactionLog { get; set; }
        
        [DataMember(Order=3)]
        public bool FailOnTransactionLogBackupFailure { get; set; }
        
        /// <summary>
        /// Nullable, so a restore with no cut-off time can be told apart from one that has a
        /// cut-off time.
        /// </summary>
        [DataMember(Order=4)]
        public Nullable<DateTime> CutOffDateTime { get; set; }
        
        [DataMember(Order=5)]
        public SmSqlRecoveryModel RecoveryModel { get; set; }
        
        [DataMember(Order=6)]
        public SmPath LogPath { get; set; }
        
        [DataMember(Order=7)]
        public SmSqlLogRestoreType LogRestoreType { get; set; }
        
        [DataMember(Order=8)]
        public bool AlternatePath { get; set; }
        
        /// <summary>
        /// Database description used when AlternatePath is set; it carries the same file-group and
        /// log-file fields as any SmSqlDb.
        /// </summary>
        [DataMember(Order=9)]
        public SmSqlDb AlternateDatabase { get; set; }
        
        [DataMember(Order=10)]
        public int LogCount { get; set; }
    }
    
    /// <summary>
    /// Plain container, not an SmObject, that only groups the files of one SQL file group under its
    /// name.
    /// </summary>
    [Serializable]
    [DataContract(Namespace="")]
    public class SmSqlFileGroup
    {
        public SmSqlFileGroup()
        {
            // Starts with an empty list, which SmSqlDb.GetFileList still null-checks because
            // deserialized groups skip this constructor.
            AppFiles = new List<SmAppFile>();
        }
        
        [DataMember(Order=0)]
        public string Name { get; set; }
        
        [DataMember(Order=1)]
        public List<SmAppFile> AppFiles { get; set; }
    }
    
    [Serializable]
    [DataContract(Namespace="")]
    public class SmRegisterSchemaRequest: SmRequest
    {
        /// <summary>
        /// The plugin info object exists from construction, so a caller can fill in its fields
        /// without allocating it.
        /// </summary>
        public SmRegisterSchemaRequest()
        {
            PluginInfo = new SmPluginInfo();
        }
        
        [DataMember(Order=0)]
        public SmPluginInfo PluginInfo { get; set; }
    }
    
    [Serializable]
    [DataContract(Namespace="")]
    public class SmRegisterSchemaResponse: SmResponse
    {
    }
    
    /// <summary>
    /// Wraps another request so it can be asked about before it is run; the listed known types are
    /// the request kinds that can travel inside it polymorphically.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(SmRecoveryRequest))]
    [KnownType(typeof(SmRecoveryRequest))]
    [XmlInclude(typeof(SmCreateBackupRequest))]
    [KnownType(typeof(SmCreateBackupRequest))]
    [XmlInclude(typeof(SmCreateCloneRequest))]
    [KnownType(typeof(SmCreateCloneRequest))]
    [DataContract(Namespace="")]
    public class SmCanExecuteRequest: SmRequest
    {        
        /// <summary>
        /// Declared as the base SmRequest, so the concrete type must be one the serializer knows,
        /// such as those named in the attributes above.
        /// </summary>
        [DataMember(Order=0)]
        public SmRequest Request { get; set; }
    }
    
    [Serializable]
    [DataContract(Namespace="")]
    public class SmCanExecuteResponse: SmResponse
    {        
        /// <summary>
        /// Answer to the wrapped request.
        /// </summary>
        [DataMember(Order=0)]
        public bool CanExecute { get; set; }
    }
    
    [Serializable]
    [DataContract(Namespace="")]
    public class SmRepPath: SmObject
    {
        [DataMember(Order=0)]
        public string Path { get; set; }
    }
    
    [Serializable]
    [DataContract(Namespace="")]
    public class SmModifyPluginRepositoryRequest: SmRequest
    {
        public SmModifyPluginRepositoryRequest()
        {
            // Created by the constructor so a caller can set RepPath.Path directly.
            RepPath = new SmRepPath();
        }
        
        [DataMember(Order=0)]
        public SmRepPath RepPath { get; set; }
    }
    
    [Serializable]
    [DataContract(Namespace="")]
    public class SmModifyPluginRepositoryResponse: SmResponse
    {
        [DataMember(Order=0)]
        public string Path { get; set; }
    }
    
    [Serializable]
    [DataContract(Namespace="")]
    public class SmGetPluginFromNOWRequest: SmRequest
    {
        [DataMember(Order=0)]
        public string Plugin_GUID { get; set; }
        
        [DataMember(Order=1)]
        public string Username { get; set; }
        
        [DataMember(Order=2)]
        public string Password { get; set; }
    }
    
    [Serializable]
    [DataContract(Namespace="")]
    public class SmGetPluginFromNOWResponse: SmResponse
    {        
        /// <summary>
        /// Package description returned for the requested plugin GUID.
        /// </summary>
        [DataMember(Order=0)]
        public SmPluginPackage PluginPackage { get; set; }
    }
    
    [Serializable]
    [DataContract(Namespace="")]
    public class SmGetPluginEULAFromNOWRequest: SmRequest
    {
        [DataMember(Order=0)]
        public string Plugin_GUID { get; set; }
        
        [DataMember(Order=1)]
        public string Username { get; set; }
        
        [DataMember(Order=2)]
        public string Password { get; set; }
    }
    
    [Serializable]
    [DataContract(Namespace="")]
    public class SmGetPluginEULAFromNOWResponse: SmResponse
    {        
        [DataMember(Order=0)]
        public SmPluginPackage PluginPackage { get; set; }
        
        /// <summary>
        /// Raw bytes of the license text, sent next to the package description.
        /// </summary>
        [DataMember(Order=1)]
        public byte[] EULABlob { get; set; }
    }
    
    [Serializable]
    [DataContract(Namespace="")]
    public class SmSetSyncCFScheduleRequest: SmRequest
    {        
        [DataMember(Order=0)]
        public CFShcheduleChoice SyncTime { get; set; }
        
        /// <summary>
        /// Identifier sent with the schedule choice; the get response below returns the same two
        /// values.
        /// </summary>
        [DataMember(Order=1)]
        public long RunAsId { get; set; }
    }
    
    [Serializable]
    [DataContract(Namespace="")]
    public class SmSetSyncCFScheduleResponse: SmResponse
    {        
        [DataMember(Order=0)]
        public CFShcheduleChoice SyncTime { get; set; }
    }
    
    [Serializable]
    [DataContract(Namespace="")]
    public class SmGetSyncCFScheduleRequest: SmRequest
    {
    }
    
    [Serializable]
    [DataContract(Namespace="")]
    public class SmGetSyncCFScheduleResponse: SmResponse
    {        
        [DataMember(Order=0)]
        public CFShcheduleChoice SyncTime { get; set; }
        
        [DataMember(Order=1)]
        public long RunAsId { get; set; }
    }
    
    [Serializable]
    [DataContract(Namespace="")]
    public class SmGetPluginRepositoryRequest: SmRequest
    {
        public SmGetPluginRepositoryRequest()
        {
            // Same eager creation as in the modify request, so RepPath is never null on objects
            // built in code.
            RepPath = new SmRepPath();
        }
        
        [DataMember(Order=0)]
        public SmRepPath RepPath { get; set; }
    }
    
    [Serializable]
    [DataContract(Namespace="")]
    public class SmGetPluginRepositoryResponse: SmResponse
    {
        [DataMember(Order=0)]
        public string Path { get; set; }
    }
    
    [Serializable]
    [DataContract(Namespace="")]
    public class SmGetCFRequest: SmRequest
    {
    }
    
    [Serializable]
    [DataContract(Namespace="")]
    public class SmGetCFResponse: SmResponse
    {
        [DataMember(Order=0)]
        public string CF_Version { get; set; }
    }
    
    /// <summary>
    /// Plugin package description; the Nullable&lt;bool&gt; members have three states, so "unknown"
    /// stays distinct from false.
    /// </summary>
    [Serializable]
    [DataContract(Namespace="")]
    public class SmPluginPackage: SmObject
    {        
        [DataMember(Order=0)]
        public string Plugin_Name { get; set; }
        
        [DataMember(Order=1)]
        public string Version { get; set; }
        
        [DataMember(Order=2)]
        public string Plugin_GUID { get; set; }
        
        [DataMember(Order=3)]
        public string Family_GUID { get; set; }
        
        [DataMember(Order=4)]
        public string NOW_Path { get; set; }
        
        [DataMember(Order=5)]
        public string Hash { get; set; }
        
        [DataMember(Order=6)]
        public string Comments { get; set; }
        
        [DataMember(Order=7)]
        public Nullable<bool> Downloaded { get; set; }
        
        [DataMember(Order=8)]
        public string Repository_Path { get; set; }
        
        [DataMember(Order=9)]
        public Nullable<bool> HasSMSExtent { get; set; }
        
        [DataMember(Order=10)]
        public Nullable<bool> IsSMSExtentInstalled { get; set; }
        
        [DataMember(Order=11)]
        public string EULA_Path { get; set; }
        
        [DataMember(Order=12)]
        public string EULA_Hash { get; set; }
        
        [DataMember(Order=13)]
        public Nullable<bool> EULA_Downloaded { get; set; }
        
        [DataMember(Order=14)]
        public string EULA_Repository_Path { get; set; }
        
        [DataMember(Order=15)]
        public string Family_Short_Name { get; set; }
        
        [DataMember(Order=16)]
        public SmEnumLicenseType LicenseType { get; set; }
        
        [DataMember(Order=17)]
        public string LicenseKey { get; set; }
        
        /// <summary>
        /// ushort limits the value to 0 through 65535, the range of a TCP port number; TCPPort
        /// below has the same range.
        /// </summary>
        [DataMember(Order=18)]
        public ushort Port { get; set; }
        
        [DataMember(Order=19)]
        public string InstallPath { get; set; }
        
        /// <summary>
        /// A package can list other packages it depends on, and those can list their own, so the
        /// serialized form nests as deep as the chain goes.
        /// </summary>
        [DataMember(Order=20)]
        public List<SmPluginPackage> DependsOnPluginPackages { get; set; }

        [DataMember(Order=21)]
        public ushort TCPPort { get; set; }

        public SmPluginPackage()
        {
            // Starts empty so dependencies can be added without a null check.
            DependsOnPluginPackages = new List<SmPluginPackage>();
        }
    }
    
    [Serializable]
    [DataContract(Namespace="")]
    public class SmGetPluginPackageRequest: SmRequest
    {
        public SmGetPluginPackageRequest()
        {
            // Created eagerly so a caller can set filter fields, such as Plugin_GUID, on it
            // directly.
            PluginPackage = new SmPluginPackage();
        }
        
        [DataMember(Order=0)]
        public SmPluginPackage PluginPackage { get; set; }
    }
    
    [Serializable]
    [DataContract(Namespace="")]
    public class SmGetPluginPackageResponse: SmResponse
    {
        public SmGetPluginPackageResponse()
        {
            // Both result lists start empty, so a reply with no matches still has lists to
            // iterate.
            SmSMSPackages = new List<SmSMSPackage>();
            SmSMSPluginFamilies = new List<SmSMSPluginFamily>();
        }
        
        [DataMember(Order=0)]
        public List<SmSMSPackage> SmSMSPackages { get; set; }
        
        [DataMember(Order=1)]
        public List<SmSMSPluginFamily> SmSMSPluginFamilies { get; set; }
       
        [DataMember(Order=2)]
        public string CF_Version { get; set; }
    }
    
    [Serializable]
    [DataContract(Namespace="")]
    public class SmPublishPluginPackageRequest: SmRequest
    {
        /// <summary>
        /// The whole package is carried inline as bytes; the response gives back its parsed
        /// description.
        /// </summary>
        [DataMember(Order=0)]
        public byte[] PackageBLOB { get; set; }
    }
    
    [Serializable]
    [DataContract(Namespace="")]
    public class SmPublishPluginPackageResponse: SmResponse
    {
        [DataMember(Order=0)]
        public SmPluginPackage PluginPackage { get; set; }
    }
}

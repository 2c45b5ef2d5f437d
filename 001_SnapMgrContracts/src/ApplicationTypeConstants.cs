/*
 * Gathers fixed values shared across the contracts: setting and parameter names, resource type
 * labels, restore phase phrases, service endpoint names, file names, default ports and protocols,
 * and a few numeric codes and bounds. Nothing here runs or holds state except
 * DEFAULT_DATABASES_PER_GROUP, which is a mutable static field. Every other member is a const, and
 * the compiler copies a const's value into each assembly that reads it, so a changed value reaches
 * those assemblies only after they are rebuilt. Many values differ from their member names, so
 * string comparisons must use the value shown rather than the name.
 */
namespace SnapMgrContracts
{
    /// <summary>
    /// This class contains string constants used in Application Types.
    /// </summary>
    public static class ApplicationTypeConstants
    {
        public const string CLIENT_POWERSHELL = "ClientPowerShell";
        public const string HAS_MULTIPLE_RESOURCES = "HasMultipleResources";
        /// <summary>
        /// One of the few int members in a class of mostly strings, so it can be used directly in
        /// numeric comparisons without parsing.
        /// </summary>
        public const int MSMQ_MAX_MESSAGE_SIZE = 4193600;
        public const string VSC_POST_RESTORE_FAILED = "VscPostRestoreFailed";
        public const string HYPERVISOR_HOST_NOT_CONFIGURED = "HypervisorHostNotConfigured";
        public const string HINT_SMSQL_FILE_SYSTEM_RESTORE_FAILED = "HintSmSqlFileSystemRestoreFailed";
        public const string SYNC_CF_SCHEDULE = "SyncCfSchedule";
        public const string GET_TOTAL_COUNT = "GetTotalCount";
        /// <summary>
        /// The value is a readable prefix followed by a fixed hexadecimal suffix, so a match must
        /// use the whole string, since other names could share the 'DefaultTLogBackupPolicy'
        /// prefix.
        /// </summary>
        public const string DEFAULT_TLOG_BACKUP_POLICY = "DefaultTLogBackupPolicy21B9ECF1DEB446F5AC76732D90D8B6B3";
        /// <summary>
        /// The value is 'SharedBy', which is not a form of the constant's name, so a text search
        /// for the name will not find places that use the literal.
        /// </summary>
        public const string NLB_NODE_NAMES = "SharedBy";
        public const string IS_ARR_CONFIGURATION = "ARRConfigured";
        public const string REGEX_SNAPCENTER_SCHEDULE = "SnapCenter*";
        public const string HINT_SDW_FILE_SYSTEMS_SHARED_BY_RESOURCES = "HintSdwFileSystemsSharedByResources";
        public const string VMWARE_NAS_DATASTORE = "smvmwarenasdatastore";
        public const string VMWARE_SAN_DATASTORE = "smvmwaresandatastore";
        public const string VMWARE_VIRTUAL_MACHINE = "smvmwarevirtualmachine";
        public const string SKIP_RESOURCE_MODIFICATION = "SkipResourceModification";
        /// <summary>
        /// A numeric code kept as an int, unlike the string values around it.
        /// </summary>
        public const int SNAPSHOT_NOT_FOUND = 102;
        /// <summary>
        /// These two give the low and high ends of a priority range, 1 and 100. Because they are
        /// consts, they can also serve as case labels or attribute arguments.
        /// </summary>
        public const int DEFAULT_AG_BACKUP_PRIORITY_MIN = 1;
        public const int DEFAULT_AG_BACKUP_PRIORITY_MAX = 100;
        /// <summary>
        /// Declared static, not const, so it is read at run time. Any code can assign a new value,
        /// and every later reader sees it. It cannot be used where a compile-time constant is
        /// required, such as a case label.
        /// </summary>
        public static int  DEFAULT_DATABASES_PER_GROUP = 35;
        public const string  UPDATE_JOB_OR_TASK = "updateJobOrTask";

        /// <summary>
        /// Nine display phrases: three phases (preparing, restoring, finalizing) for each of three
        /// kinds (SQL, SDW, VSC). Each kind keeps one noun across its phases, such as 'Database'
        /// for SQL and 'Virtual Machine Disk' for VSC.
        /// </summary>
        public const string                             PRE_RESTORE_SQL = "Preparing Database";
        public const string                             PRE_RESTORE_SDW = "Preparing File System";
        public const string                             PRE_RESTORE_VSC = "Preparing Virtual Machine Disk";
        public const string                             RESTORE_SQL = "Restoring Database";
        public const string                             RESTORE_SDW = "Restoring File System";
        public const string                             RESTORE_VSC = "Restoring Virtual Machine Disk";
        public const string                             POST_RESTORE_SQL = "Finalizing Database";
        public const string                             POST_RESTORE_SDW = "Finalizing File System";
        public const string                             POST_RESTORE_VSC = "Finalizing Virtual Machine Disk";

        public const string GET_FILE_LIST_OPTION = "GetFileListOption";
        public const string SCHEDULER = "Scheduler";
        public const string HAS_SCHEDULER = "HasScheduler";
        public const string IS_SQL_SCHEDULER = "IsSQLScheduler";
        public const string IS_MIXED_SCHEDULER = "IsMixedScheduler";

        public const string 	SnapAdminRole 	= "SnapCenterAdmin";
        public const string SOURCE 			= "Source";
        public const string	DESTINATION 	= "Destination";
        public const string PRIMARY 			= "Primary";
        public const string SECONDARY 			= "Secondary";
        /// <summary>
        /// An executable file name with its extension. The next three members are setting names
        /// that differ only in their last word: Name, Path and Command.
        /// </summary>
        public const string	SM_JOB_LAUNCHER 							= "smjoblauncher.exe";
        public const string SCHEDULE_JOB_LAUNCHER_APP_NAME 				= "SchedulerJobLauncherAppName";
        public const string	SCHEDULE_JOB_LAUNCHER_APP_PATH				= "SchedulerJobLauncherAppPath";
        public const string SCHEDULE_JOB_LAUNCHER_COMMAND				= "SchedulerJobLauncherCommand";
        public const string  NONE                                           = "None";
        public const string  SQL_FORCE_MODE                                 = "SqlForceMode";
        public const string  SQL_CATEGORY                                   = "SqlCategory";
        public const string  SQL_GET_SELECTABLE_RESOURCES 				= "SqlGetSelectableResources";
        public const string 	CLONE_RESOURCES 	= "CloneResources";
        public const string 	CLONE_MOUNT_INFO 	= "CloneMountInfo";
        /// <summary>
        /// Unlike CLONE_MOUNT_INFO above, whose value is 'CloneMountInfo', this value repeats the
        /// constant name in upper case.
        /// </summary>
        public const string     CLONE_NFS_MOUNT_INFO = "CLONE_NFS_MOUNT_INFO";
        /// <summary>
        /// A DateTime custom format made of a four-digit year, month, day, 24-hour hour, minute,
        /// second and milliseconds, joined by underscores. The result is always 23 characters: 17
        /// digits plus 6 underscores. Every field is zero-padded and ordered from year down, so
        /// sorting the formatted strings as text also sorts them by time.
        /// </summary>
        public const string 	SQL_LOGBKUP_TIME_FORMAT 	= "yyyy_MM_dd_HH_mm_ss_fff";
        public const string 	SQL_LOGBACKUP 	= "Log Backup";
        public const string     SQL_FULLBACKUP = "Full Backup";
        public const string     VSC_VMDK_BACKUP = "VSC VMDK Backup";
        /// <summary>
        /// The values 'data_protection' and 'vault' do not repeat the names SNAPMIRROR and
        /// SNAPVAULT, so comparisons must use the values.
        /// </summary>
        public const string     SNAPMIRROR = "data_protection";
        public const string     SNAPVAULT = "vault";
        /// <summary>
        /// Four SQL resource labels written as plain words with spaces. The two availability group
        /// values differ only by the ' Replica' suffix, so a StartsWith test on
        /// SQL_AVAILABILITY_GROUP also matches the replica value.
        /// </summary>
        public const string 	SQL_DATABASE 	= "SQL Database";
        public const string 	SQL_INSTANCE 	= "SQL Instance";
        public const string      SQL_AVAILABILITY_GROUP = "SQL Availability Group";
        public const string      SQL_AVAILABILITY_GROUP_REPLICA = "SQL Availability Group Replica";
        public const string GROUPED_RESOURCES = "GroupedResources";
        public const string DISCOVER_RESOURCES = "DISCOVER_RESOURCES";
        public const string DISCOVER_RESOURCES_STORAGEFOOTPRINT = "DISCOVER_RESOURCES_STORAGEFOOTPRINT";
        public const string         BACKUP_NAME = "BackupName";
        public const string FAILED_RESOURCES = "FailedResources";
        public const string         IS_LOG_BACKUP = "IsLogBackup";
        public const string         IS_TAIL_LOG_BACKUP = "IsTailLogBackup";
        public const string 	SQL_VERIFY_AFTERBACKUP	= "VerificationAfterBackup";
        public const string 	SQL_VERIFY_RESULTS					= "SQLVerificationResults";
        public const string 	VSC_REGISTER_RESPONSE				= "VSC_REGISTER_RESPONSE";
        /// <summary>
        /// The three values are the past-tense words 'copied', 'modified' and 'deleted', not forms
        /// of the OPERATION_ names.
        /// </summary>
        public const string OPERATION_COPY = "copied";
        public const string OPERATION_MODIFY = "modified";
        public const string OPERATION_DELETE = "deleted";

        public const string SnapCenterDataCollectionTaskName = "SnapCenterDataCollection";
        /// <summary>
        /// The int ids line up by name with the category strings: 1001 with 'Info', 1002 with
        /// 'Error', and EMS_ID_DATACOLLECTION, 9999, with 'DataCollection'.
        /// </summary>
        public const int EMS_ID_INFO =  1001;
        public const int EMS_ID_ERROR = 1002;
        public const string EMS_CATEGORY_INFO = "Info";
        public const string EMS_CATEGORY_ERROR = "Error";
        public const string APPLICATION_NAME = "SnapCenter Software";

        public const string ERROR_LIST = "ErrorList";
        public const int EMS_ID_DATACOLLECTION = 9999;
        public const string EMS_CATEGORY_DATACOLLECTION = "DataCollection";
        /// <summary>
        /// Five setting names sharing the DataCollectionEms prefix. Each value equals its member
        /// name, as does SnapCenterId's.
        /// </summary>
        public const string DataCollectionEmsTarget = "DataCollectionEmsTarget";
        public const string DataCollectionEmsEnabled = "DataCollectionEmsEnabled";
        public const string DataCollectionEmsDaysInterval="DataCollectionEmsDaysInterval";
        public const string DataCollectionEmsStartTime="DataCollectionEmsStartTime";
        public const string DataCollectionEmsDateTime="DataCollectionEmsDateTime";
        public const string SnapCenterId = "SnapCenterId";

        public const string MULTI_ITERATION_BACKUP = "MultiIterationBackup";
        /// <summary>
        /// The value 'DatabasePerGroup' uses the singular 'Database'. It is a name string, unlike
        /// the count held in DEFAULT_DATABASES_PER_GROUP.
        /// </summary>
        public const string DATABASES_PER_GROUP = "DatabasePerGroup";
        public const string IS_VIRTUALIZED = "IsVirtualized";
        public const string GET_METADATA = "GET_METADATA";
        public const string VSC_PROTOCOL = "VSCProtocol";
        public const string VSC_HOST = "VSCHost";
        public const string VSC_PORT = "VSCPort";
        public const string ENDPOINT_URL = "EndPointURL";
        public const string PLUGIN_CODE = "PluginCode";
        public const string PLUGIN_NAME = "PluginName";
        public const string SERVICE_STATUS_START = "ServiceStatusStart";
        public const string SERVICE_STATUS_STOP = "ServiceStatusStop";
        public const string APP_FILE_STORAGE_GROUP = "AppFileStorageGroup";
        public const string SERVICE_STATUSGET = "ServiceStatusGet";
        public const string NO_SELECTABLE_RESOURCES = "NoSelectableResources";
        public const string IS_LAST_ITERATION = "IsLastIteration";
        public const string WORKFLOW_CONTEXT = "WorkflowContext";
        /// <summary>
        /// The value is just 'Response', shorter than the constant name. SERVICE_DISPLAYNAME
        /// likewise maps to 'DisplayName'.
        /// </summary>
        public const string OPERATION_RESPONSE = "Response";
        public const string SERVICE_NAME = "ServiceName";
        public const string SERVICE_DISPLAYNAME = "DisplayName";
        public const string SERVICE_STATUS = "ServiceStatus";
        public const string START_TIME = "StartTime";
        /// <summary>
        /// Display labels written with spaces and hyphens. HYPERV_VM's 'Hyper-V' is a prefix of
        /// both HYPERV_ROOT and HYPERV_VM_DELETED, so a StartsWith test on it matches all three.
        /// </summary>
        public const string HYPERV_ROOT = "Hyper-V Virtual Machines";
        public const string HYPERV_VM = "Hyper-V";
        public const string EXCHANGE_ROOT = "Exchange Instances";
        public const string EXCHANGE_STORAGE_GROUP = "Storage Group";
        public const string CLUSTER = "Cluster";
        public const string HOST = "Host";
        public const string HOST_ROOT = "All Hosts";
        public const string PROTECTION_GROUP = "Group";
        public const string IS_DISCOVERY_FOR_BACKUP = "IsDiscoveryForBackup";
        public const string BACKUP_TYPE = "BackupType";
        public const string BACKUP_REQUESTS_FOR_HOSTS = "BackupRequestsForHosts";
        public const string CLONE_REQUESTS_FOR_HOSTS = "CloneRequestsForHosts";
        public const string DELETE_CLONE_REQUESTS_FOR_HOSTS = "DeleteCloneRequestsForHosts";
        public const string PLUGIN_INSTALL_REQUESTS_FOR_HOSTS = "PluginInstallRequestsForHosts";
        public const string PLUGIN_UNINSTALL_REQUESTS_FOR_HOSTS = "PluginUnInstallRequestsForHosts";
        public const string DISCOVER_HOST_PLUGINS_REQUESTS = "DiscoverHostPluginsRequests";
        public const string VERIFICATION_REQUESTS_FOR_HOSTS = "VerficationRequestsForHosts";
        public const string VERIFICATION_REQUESTS_BACKUPS = "BackupsTobeVerified";
        public const string VERIFICATION_JOBID_LIST = "VerifyingJobIDList";
        public const string APPLICATION_SMHV = "smhv";
        public const string VHD = "VHD";
        public const string JOB = "job";
        public const string PARENT_JOB = "ParentJob";
        public const string BACKUP_JOB_ID = "BackupJobId";
        public const string REPORT = "report";
        public const string HYPERV_VM_DELETED = "Hyper-V VM Deleted";
        /// <summary>
        /// Four path labels in plain words. Each snapshot label inserts 'Snapshot ' into the
        /// matching virtual machine label, for example 'Virtual Machine Snapshot Configuration
        /// Path'.
        /// </summary>
        public const string VMConfigPath = "Virtual Machine Configuration Path";
        public const string VMConfigDirectoryPath = "Virtual Machine Configuration Directory Path";
        public const string VMSnapshotConfigDirectoryPath = "Virtual Machine Snapshot Configuration Directory Path";
        public const string VMSnapshotConfigPath = "Virtual Machine Snapshot Configuration Path";
        public const string VMDiskPath = "Virtual Machine Hard Disks";
        public const string LOCALHOST = "localhost";
        /// <summary>
        /// Ports are kept as strings, not ints, so numeric use needs parsing first. They can,
        /// however, be joined into text without conversion.
        /// </summary>
        public const string DEFAULT_PORT = "808";
        public const string DEFAULT_PORT_HTTP = "810";
        public const string DEFAULT_PORT_HTTP_SMCORE = "8145";
        public const string DEFAULT_IISPORT_HTTP = "80";
        public const string DEFAULT_IISPORT_HTTPS = "443";
        public const string DEFAULT_PROTOCOL = "https";
        public const string DEFAULT_PROTOCOL_HTTP = "http";
        public const string INVALIDLHOST = "invalidhost";
        public const string POLICY = "Policy";
        /// <summary>
        /// These *_SVC values end in '.svc', which is part of the string a caller receives.
        /// </summary>
        public const string POLICY_SVC = "PolicyManagementService.svc";
        public const string Hypervisor_SVC = "HypervisorService.svc";
        public const string Backup_SVC = "BackupService.svc";
        public const string BackupMetadata_SVC = "BackupMetadataService.svc";
        public const string CloneManagement_SVC = "CloneManagementService.svc";
        public const string PluginService_SVC = "PluginService.svc";
        public const string JobStatusService_SVC = "JobStatusService.svc";
        public const string VerificationMgt_SVC = "VerificationService.svc";
        public const string EventService_SVC = "EventService.svc";
        /// <summary>
        /// From here through SnapDrivePlugIn_SVC the values carry no '.svc' extension, despite the
        /// _SVC suffix in the names.
        /// </summary>
        public const string SqlManagementService_SVC = "SqlManagementService";
        public const string SqlProtectionService_SVC = "SqlProtectionService";
        public const string              SqlRecoveryService_SVC                      = "SqlRecoveryService";
        public const string 	SnapDrivePlugIn_SVC 								= "SnapDrivePlugIn";
        /// <summary>
        /// Lowercase object type values, 'virtualmachine' and 'datastore'. They do not match the
        /// VMWARE_ values above, which start with 'smvmware'.
        /// </summary>
        public const string	     VSC_APPOBJECT_TYPE_VIRTUALMACHINE	= "virtualmachine";
        public const string	     VSC_APPOBJECT_TYPE_DATASTORE			= "datastore";
        /// <summary>
        /// REST service names. REST_SMCORE_RECOVERY_SERVICE is just 'RecoveryService', without the
        /// SM or SMCore prefix its neighbours have.
        /// </summary>
        public const string 	REST_SMCORE_POLICY 				        = "SMCorePolicyService";
        public const string 	REST_SMCORE_PROTECTIONGROUP 		    = "SMProtectionGroupService";
        public const string 	REST_SMCORE_HOSTMANAGEMENT 		        = "SMCoreHostManagementService";
        public const string REST_SMCORE_RECOVERY_SERVICE = "RecoveryService";
        public const string 	REST_SMCORE_CONFIGURATIONMANAGEMENT		= "SMCoreConfigurationService";
        public const string REGISTERED_VSC_SCHEMA = "RegisteredVscSchema";
        public const string PLUGIN_REPOSITORY_PATH = "PluginRepositoryPath";
        public const string CFNOWAddress = "CFNOWAddress";
        public const string NLBClusterIP = "NLBClusterIP";
        /// <summary>
        /// The value 'SnapCenter' is a prefix of several other values here, such as 'SnapCenterId',
        /// so compare whole strings rather than prefixes.
        /// </summary>
        public const string 	SnapCenterWebFarm 	= "SnapCenter";
        /// <summary>
        /// Both this and SNAPCENTER_DB_CONFIG_FILE below are bare XML file names with no directory
        /// part.
        /// </summary>
        public const string CompotibilityFile = "cf.xml";
        public const string  SMSProductVersionKey = "On_Command_SnapManager_Server_Version";
        
        public const string  SMSQL_CONFIG_LOGBACKUP_FOLDER = "SMSQL_LOGBACKUP_FOLDER";           
        public const string	ORACLE_DATABASE 							= "Oracle Database";
        public const string CORRELATED_SNAPSHOT_PLUGIN_RESOURCES = "CORRELATED_SNAPSHOT_PLUGIN_RESOURCES";
        public const string CORRELATED_NAS_DIR_STORAGE_DIR = "CORRELATED_NAS_DIR_STORAGE_DIR";
        /// <summary>
        /// BACKUP_PHASE and the three phase values PRE_BACKUP, FAILED_BACKUP and POST_BACKUP each
        /// hold upper-case text equal to their names.
        /// </summary>
        public const string BACKUP_PHASE = "BACKUP_PHASE";
        public const string PRE_BACKUP = "PRE_BACKUP";
        public const string FAILED_BACKUP = "FAILED_BACKUP";
        public const string POST_BACKUP = "POST_BACKUP";
        /// <summary>
        /// BACKUP's value is 'BACKUP_NAME', which is not BACKUP_NAME's own value 'BackupName'.
        /// These are two distinct strings.
        /// </summary>
        public const string BACKUP = "BACKUP_NAME";
        public const string BACKUP_DATE = "BACKUP_DATE";
        public const string BACKUP_TIME = "BACKUP_TIME";
        public const string STORAGE_SNAPSHOTS = "STORAGE_SNAPSHOTS";
        public const string TARGET_URL = "TARGET_URL";
        public const string APPLICATION_SERVER_BASEURL = "APPLICATION_SERVER_BASEURL";
        public const string SMCORE_PORT = "SMCORE_PORT";
        public const string SMCORE_PROTOCOL = "SMCORE_PROTOCOL";
        public const string VCENTER_USERNAME = "VCENTER_USERNAME";
        public const string VCENTER_PASSPHRASE = "VCENTER_PASSPHRASE";
        public const string VCENTER_URL = "VCENTER_URL";
        public const string SDW_PORT = "SDW_PORT";
        public const string CLONE_HOST_BIOSID = "CLONE_HOST_BIOSID";
        public const string JOB_FAILED = "JOB_FAILED";
        public const string RESOURCES_TOMOUNT = "RESOURCES_TOMOUNT";
        /// <summary>
        /// STORAGEFOOTPRINT_CLONE and STORAGE_FOOTPRINT_CLONE below differ only by one underscore,
        /// so their values never compare equal.
        /// </summary>
        public const string STORAGEFOOTPRINT_CLONE = "STORAGEFOOTPRINT_CLONE";
        public const string  BACKUP_TYPE_TO_CLONE = "BACKUP_TYPE_TO_CLONE";
        public const string SNAPSHOT_RESOURCES_TO_CLONE = "SNAPSHOT_RESOURCES_TO_CLONE";
        public const string SNAPSHOT_TO_CLONE = "SNAPSHOT_TO_CLONE";
        public const string STORAGE_FOOTPRINT_CLONE = "STORAGE_FOOTPRINT_CLONE";
        public const string CLONE = "CLONE";
        public const string IS_RDM = "IS_RDM";
        public const string       REPOSITORY_SVC 	                                = "services//RepositoryManagement";
        public const string 	REPOSITORY_POLICY_NAME 	                        = "Backup_SC_Repository";
        public const string 	REPOSITORY_DATASET_NAME 	                    = "DS_SC_Repository";
        public const string 	REPOSITORY_PG_CONFIGURATION_TYPE 	            = "IS_SC_PG";
        public const string SNAPCENTER_DB_CONFIG_FILE = "SnapCenterDBConfig.xml";
        public const string IS_SC_REPOSITORY_WORKFLOW = "IsSnapCenterRepositoryWorkflow";
        public const string PASSPHRASE = "Passpharse";
        /// <summary>
        /// Held as a string, not a Guid, so comparing it with a Guid value requires parsing one
        /// side first.
        /// </summary>
        public const string BYPASS_USER_CONTEXT_GUID = "F750ACD0-7CDE-4fa2-A3C9-5EAA418571C1";
        public const string SNAPCENTER_DB_HOST = "SnapCenterDbHost";
        /// <summary>
        /// SNAPCENTER_DATABASE and SNAPCENTER_DATABASE_ID differ only by a trailing ' ID', so a
        /// StartsWith test on the first also matches the second.
        /// </summary>
        public const string SNAPCENTER_DATABASE = "SnapCenter Database";
        public const string SNAPCENTER_DATABASE_ID = "SnapCenter Database ID";
        public const string SnapDriveServiceName = "SCWPluginService";
        /// <summary>
        /// The value is 'IsClusterHost', not 'IsClusterInstance'.
        /// </summary>
        public const string IS_CLUSTER_INSTANCE = "IsClusterHost";
    }
}

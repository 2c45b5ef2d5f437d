namespace SnapMgrContracts
{
    using System;
    using System.Runtime.Serialization;
    using SMCoreContracts;
    using SnapMgrContracts.Contracts;


    [Serializable]
    public enum OperationType
    {
        None,
        Add,
        Modify,
        Delete,
        Configure
    }

    public delegate void NotifyEvent(SmStatusInfo status);

    // Must support datacontract to be able to pass it as a parameter to the web services.
    // Must support NotificationEvent to be able to register notification event.
    [Serializable]
    [DataContract(Namespace = "")]
    public enum JobType
    {
        /// <summary>
        /// None is -1 so that Backup stays at 0; the numbers up to 16 are fixed and must not be
        /// renumbered.
        /// </summary>
        [EnumMember]
        None = -1,
        [EnumMember]
        Backup = 0,
        [EnumMember]
        Restore = 1,
        [EnumMember]
        Replication = 2,
        [EnumMember]
        Retention = 3,
        [EnumMember]
        Verification = 4,
        /// <summary>
        /// With an EnumMember Value, the text is what goes on the wire, so renaming the member
        /// keeps the contract but changing the Value breaks clients.
        /// </summary>
        [EnumMember(Value = "Remote plugin installation or upgrade")]
        Plugin_Installation = 5,
        [EnumMember(Value = "Clone")]
        Clone = 6,
        [EnumMember(Value = "Delete Clone")]
        DeleteClone = 7,
        [EnumMember(Value = "Clone Life Cycle")]
        CloneLifeCycle = 8,
        [EnumMember]
        Dataset = 9,
        [EnumMember]
        Host = 10,
        [EnumMember]
        Policy = 11,
        [EnumMember]
        Discovery = 12,
        [EnumMember]
        AttachPolicy = 13,
        [EnumMember]
        DetachPolicy = 14,
        [EnumMember]
        StorageConnection = 15,
        [EnumMember]
        LicenseCheck = 16,

        /// <summary>
        /// From here on, members take implicit values that continue from 16, so MountBackup is 17
        /// and Unmount Backup is 18. Inserting a member above shifts every later number.
        /// </summary>
        [EnumMember(Value = "Mount Backup")]
        MountBackup,

        [EnumMember(Value = "Unmount Backup")]
        UnmountBackup,

        [EnumMember(Value = "Register Mount")]
        RegisterMount,

        [EnumMember(Value = "Get Mount")]
        GetMount,

        [EnumMember(Value = "Delete Mount")]
        DeleteMount,
        [EnumMember]
        Provision,
        [EnumMember]
        Maintenance,
        [EnumMember]
        Plugin,

        /// <summary>
        /// Appending new members at the end keeps the numbers of existing members unchanged.
        /// </summary>
        [EnumMember(Value = "Remote plugin uninstallation")]
        Plugin_Uninstallation,

        [EnumMember(Value = "Protect SnapCenter repository")]
        ProtectRepository
    }

    // This enum is defined to support the new software design
    // requirements and make the framework maintainable for future. 
    // This should be used to determine the type of dashboard panel 
    // being sent across to the Framework
    [DataContract]
    public enum SmDashboardPanel
    {
        /// <summary>
        /// Values are implicit, starting at 0 with HostStatus, so the order of members is part of
        /// the contract.
        /// </summary>
        [EnumMember]
        HostStatus,
        [EnumMember]
        BackupStatus,
        [EnumMember]
        RestoreStatus,
        [EnumMember]
        DbProtectionStatus,
        [EnumMember]
        DbArchivalStatus,
        [EnumMember]
        CloneStatus
    }

    //This enum is defined to differentiate between the Report displayed 
    //in Install location and the dashboard panel
    [DataContract]
    public enum SmDashboardPanelGroup
    {
        /// <summary>
        /// SMSQL takes the implicit value 1.
        /// </summary>
        [EnumMember]
        Framework = 0,
        [EnumMember]
        SMSQL
    }

    public enum SmIgroupType
    {
        fcp,
        iscsi,
        mixed
    }

    public enum SmPartitionStyle
    {
        MBR,
        GPT
    }

    [DataContract]
    public enum SmLogLevel
    {
        /// <summary>
        /// The serialized form is the quoted digit and not the name, so DEBUG goes over the wire as
        /// "0" and INFO as "1".
        /// </summary>
        [EnumMember(Value = "0")]
        DEBUG = 0,
        [EnumMember(Value = "1")]
        INFO,
        [EnumMember(Value = "2")]
        WARN,
        [EnumMember(Value = "3")]
        ERROR,
        [EnumMember(Value = "4")]
        FATAL,
        [EnumMember(Value = "5")]
        OTHER
    }

    // Adding Enum for SystemModel of
    // Physical or Virtual Machine.
    [DataContract]
    public enum M_ESystemModel
    {
        [EnumMember]
        TYPE_UNKNOWN = 0,
        [EnumMember]
        TYPE_PHYSICAL_MACHINE,
        [EnumMember]
        TYPE_VIRTUAL_MACHINE
    }

    [Serializable]
    [DataContract]
    public enum ResourceStorageType
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        NAS,
        [EnumMember]
        SAN,
        [EnumMember]
        Mixed
    }

    // Adding Enum for Virtual Machine State.
    [Serializable]
    [DataContract]
    public enum M_EHyperV_VM_State
    {
        // Available when the virtual machine is created 
        // but not configured with any RAM, disk resources 
        // or a virtual processor. 
        [EnumMember]
        eHyperV_VM_state_Unknown = 0,

        // State cannot be retrieved. 
        [EnumMember]
        eHyperV_VM_state_Other = 1,

        // Enabled state. 
        [EnumMember]
        eHyperV_VM_state_Enabled = 2,

        // Disabled state. 
        [EnumMember]
        eHyperV_VM_state_Disabled = 3,

        // Paused state. 
        [EnumMember]
        eHyperV_VM_state_Paused = 32768,

        // Suspended state. 
        [EnumMember]
        eHyperV_VM_state_Suspended = 32769,

        // Starting state,  
        [EnumMember]
        eHyperV_VM_state_Starting = 32770,

        // Snapshotting state. 
        [EnumMember]
        eHyperV_VM_state_Snapshotting = 32771,

        // Migrating state. 
        [EnumMember]
        eHyperV_VM_state_Migrating = 32772,

        // Saving state. 
        [EnumMember]
        eHyperV_VM_state_Saving = 32773,

        // Stopping state. 
        [EnumMember]
        eHyperV_VM_state_Stopping = 32774,

        // Deleted state. 
        [EnumMember]
        eHyperV_VM_state_Deleted = 32775,

        // Pausing state. 
        [EnumMember]
        eHyperV_VM_state_Pausing = 32776
    }

    //Adding Partition Style to Engumerations.
    [Serializable]
    [DataContract]
    public enum M_ELUNPartitionStyle
    {
        [EnumMember]
        eUnknownPartitionStyle = 0,
        [EnumMember]
        eMBRPartitionStyle = 1,
        [EnumMember]
        eGPTPartitionStyle = 2,
        [EnumMember]
        eRawPartitionStyle = 3
    }

    // Adding progress type to be used with Post urls for viewing status.
    [DataContract]
    public enum M_EPROGTYPE
    {
        /// <summary>
        /// Explicit numbers keep each progress code stable even if members are reordered.
        /// </summary>
        [EnumMember]
        PROG_NO_ERROR = 0,

        [EnumMember]
        PROG_POLICY_CHECK = 1,

        [EnumMember]
        PROG_POLICY_RECHECK = 2,

        [EnumMember]
        PROG_CONFIRM = 3,

        [EnumMember]
        PROG_QTREESTYLE_ENFORCE = 4,

        [EnumMember]
        PROG_NFSACCESS_ENFORCE = 5,

        [EnumMember]
        PROG_NFSSEC_ENFORCE = 6,

        [EnumMember]
        PROG_SNAPSCHED_ENFORCE = 7,

        [EnumMember]
        PROG_VLD_EXPAND_DISK = 8,

        [EnumMember]
        PROG_VLD_EXPAND_PARTITION = 9,

        [EnumMember]
        PROG_VLD_EXPAND_NTFS = 10,

        [EnumMember]
        PROG_VLD_PARTITION = 11,

        [EnumMember]
        PROG_VLD_MOUNT = 12,

        [EnumMember]
        PROG_VLD_DISMOUNT = 13,

        [EnumMember]
        PROG_VLD_REMOUNT = 14,

        [EnumMember]
        PROG_VLD_CREATE = 15,

        [EnumMember]
        PROG_VLD_CONNECT = 16,

        [EnumMember]
        PROG_VLD_DELETE = 17,

        [EnumMember]
        PROG_VLD_DISCONNECT = 18,

        [EnumMember]
        PROG_VLD_FORCE_DISCONNECT = 19,

        [EnumMember]
        PROG_VLD_SNAPCREATE = 20,

        [EnumMember]
        PROG_VLD_SNAPRESTORE = 21,

        [EnumMember]
        PROG_VLD_FORMAT = 22,

        [EnumMember]
        PROG_PARAMETER_CHECK = 23,

        [EnumMember]
        PROG_CLUSTER_INFO = 24,

        [EnumMember]
        PROG_CONFIG_OWNER_NODE = 25,

        [EnumMember]
        PROG_CONFIG_NON_OWNER_NODE = 26,

        [EnumMember]
        PROG_CONFIG_SHARED_VLD = 27,

        [EnumMember]
        PROG_CONNECT_NON_OWNER_NODE = 28,

        [EnumMember]
        PROG_VLD_SNAP_PREPARE = 29,

        [EnumMember]
        PROG_SENDING_SNAPMIRROR_UPDATE = 30,

        [EnumMember]
        PROG_VLD_SNAP_CONSISTENCY_CHECK = 31,

        [EnumMember]
        PROG_VLD_SPACE_RESERVATION_ON = 32,

        //Mount progress
        [EnumMember]
        PROG_MOUNTSNAP_MIRROR_START = 33,
        [EnumMember]
        PROG_MOUNTSNAP_MIRROR_END = 34,
        [EnumMember]
        PROG_MOUNTSNAP_MIRROR_REPLICATE = 35,
        [EnumMember]
        PROG_MOUNTSNAP_MIRROR_USER_CANCELLED = 36,

        //SnapVault archival
        [EnumMember]
        PROG_SNAPVAULT_QTREE_UPDATE_INITIATED = 37,
        [EnumMember]
        PROG_SNAPVAULT_QTREE_UPDATE_COMPLETED = 38,
        [EnumMember]
        PROG_SNAPVAULT_QTREE_UPDATE_PENDING = 39,
        [EnumMember]
        PROG_SNAPVAULT_ARCHIVAL_SNAPSHPT_CREATED = 40,

        //Added for Virtual Disk Holepunching
        [EnumMember]
        PROG_VLD_HOLE_PUNCH_INITIATED = 41,
        [EnumMember]
        PROG_VLD_HOLE_PUNCH_COMPLETED = 42
    }

    [DataContract]
    // Defines the different types of snapshots.
    public enum M_ESnapShotType
    {
        /// <summary>
        /// eConsistentSnapShot and the members after it take the implicit values 1 through 5.
        /// </summary>
        [EnumMember]
        eInconsistentSnapShot = 0,
        [EnumMember]
        eConsistentSnapShot,
        [EnumMember]
        eVLDConvertedInconsistentSnapShot,
        [EnumMember]
        eVLDConvertedConsistentSnapShot,
        [EnumMember]
        eDiskInSnapShotDoesNotExist,
        [EnumMember]
        eInappropriateDiskInSnapShot
    }

    [DataContract]
    // Common data structure shared between the server and its clients so that
    // client and server A.P.I refer to the same objects.
    public struct M_OLD_LARGE_INTEGER
    {
        /// <summary>
        /// The high and low halves are carried as separate members. The shown code does not combine
        /// them.
        /// </summary>
        [DataMember]
        public ulong LowPart;
        [DataMember]
        public long HighPart;
    }


    [DataContract]
    // Common data structure shared between the server and its clients so that
    // client and server A.P.I refer to the same objects.
    public struct M_OLD_ULARGE_INTEGER
    {
        [DataMember]
        public ulong LowPart;
        [DataMember]
        public ulong HighPart;
    }

    //The mirror migration status of the resource group
    public enum MigrationStatus
    {
        Unsupported,
        Ready,
        Complete,
        NA
    };

    [Serializable]
    [DataContract]
    // The state of the cluster failover group/resource.
    public enum SMClusterResourceState
    {
        /// <summary>
        /// Unknown is -1, and the pending states start at 128, so the values are not contiguous.
        /// </summary>
        [EnumMember]
        ClusterResourceStateUnknown = -1,
        [EnumMember]
        ClusterResourceInherited = 0,
        [EnumMember]
        ClusterResourceInitializing = 1,
        [EnumMember]
        ClusterResourceOnline = 2,
        [EnumMember]
        ClusterResourceOffline = 3,
        [EnumMember]
        ClusterResourceFailed = 4,
        [EnumMember]
        ClusterResourcePending = 128,
        [EnumMember]
        ClusterResourceOnlinePending = 129,
        [EnumMember]
        ClusterResourceOfflinePending = 130
    }

    // This enum is used to post the error levels to event
    // viewer and also to the auto support for storage alrets.
    public enum SMEventType
    {
        Error,
        Warning,
        Information,
        SuccessAudit,
        FailureAudit
    }

    /*
     * Wrapper around RM SDAPI. This is a sub-set of SDAPIResult enum, format
     * is kept same so that we can easily convert an SDAPI result to wrapper result.
     * We will try to visulize same return type from different wrappers so that vodoo
     * magic is not required to interpret and type cast the returned enum values.
    */
    public enum SDAPI_RETURN
    {
        /* SuccessCodes */
        SDAPI_SUCCESS = 0,
        SDAPI_NO_OPERATION = 1,

        /* FailureCodes */
        SDAPI_ACCESS_DENIED = 100,
        /// <summary>
        /// Implicit numbering continues from 100, so this member is 101. Adding a member mid-block
        /// shifts the ones after it.
        /// </summary>
        SDAPI_INVALID_INPUT,
        SDAPI_INTERNAL_ERROR,
        SDAPI_NO_HOST_ENTITY,
        SDAPI_OBJECT_DOES_NOT_EXIST,
        SDAPI_PARTIAL_SUCCESS,
        SDAPI_DFM_NOT_CONFIGURED,
        SDAPI_DFM_NOT_PRESENT,
        SDAPI_MOUNTPOINT_DOES_NOT_EXISTS,
        SDAPI_UNSUPPORTED_ONTAP_VERSION,
        SDAPI_INVALID_STORAGE_RESOURCE,
        SDAPI_NO_HOST_INITIATORS,
        SDAPI_DFM_NOT_SUPPORTED,          // SAN in ONTAPI 8

        /* Dataset Failure codes */
        SDAPI_DATASET_NOT_PRESENT = 300,
        SDAPI_DATASET_MEMBER_ALREADY_EXISTS = 301,
        SDAPI_DATASET_ILLEGAL_OPERATION,
        SDAPI_DATASET_NO_BACKUP_RELATIONSHIP,
        SDAPI_DATASET_BACKUP_DOES_NOT_EXIST,
        SDAPI_DATASET_READONLY_CLONE,

        /* Provisioning SDAPI Error codes */
        SDAPI_PROVISION_LUN_ALREADY_EXIST = 400,
        SDAPI_PROVISION_INVALID_LUN_SIZE,

        /* Snapshot Error codes */
        SDAPI_SNAP_NAME_ALREADY_EXISTS = 500,

        /* Legacy connection SDAPI Error codes */
        SDAPI_LEGACY_SET_STORAGE_CONNECTION_FAILED = 900,
        SDAPI_LEGACY_SET_STORAGE_CONNECTION_MIXED_LIF_FAILED,
        SDAPI_LEGACY_REMOVE_STORAGE_CONNECTION_FAILED,
        SDAPI_LEGACY_GET_STORAGE_CONNECTION_FAILED
    }

    // Adding enum for the Various report types
    // this enum is used by SMReportGenerator in refactoring branch.
    public enum ReportEnum
    {
        BackupReport,
        RestoreReport,
        ConfigurationReport
    };

    public enum VMResults
    {
        Failed,
        OK
    };

    public static class ReportFileTypes
    {
        /// <summary>
        /// These are file names used for report status.
        /// </summary>
        public const string _running = "Running.txt";
        public const string _failed = "Failed.txt";
        public const string _ok = "OK.txt";
    }

    public static class SMAutoSupportConstants
    {
        /// <summary>
        /// Lower numbers mean higher severity, from 0 for Emergency to 7 for Debug.
        /// </summary>
        public const uint Emergency = 0;
        public const uint Alert = 1;
        public const uint Critical = 2;
        public const uint Error = 3;
        public const uint Warning = 4;
        public const uint Notice = 5;
        public const uint Info = 6;
        public const uint Debug = 7;
    }

    public static class SmErrors
    {
        /// <summary>
        /// Success is 0 and the generic error is -1. Object and job errors start at 100, SQL errors
        /// at 10001 and communication errors at 20001.
        /// </summary>
        public const int SM_SUCCESS = 0;
        public const int SM_ERROR = -1;
        public const int SM_OBJECT_EXISTS = 100;
        public const int SM_OBJECT_INVALID = 101;
        public const int SM_OBJECT_REQUEST_INVALID = 102;
        public const int SM_OBJECT_RESPONSE_INVALID = 103;
        public const int SM_OBJECT_NOT_FOUND = 104;
        public const int SM_OBJECT_NOT_EXISTS = 105;
        public const int SM_CLUSTER_NON_OWNER_NODE = 106;
        public const int SM_ALL_VERIFICATION_SERVERS_BUSY = 107;
        public const int SM_DO_NOT_QUEUE = 108;
        public const int SM_NESTED_ACTIVITIES_FAILED = 109;
        public const int SM_NLB_JOB_ALREADY_RUNNING = 110;
        public const int SM_HYPERVISOR_HOST_NOT_CONFIGURED = 111;
        public const int SM_DO_NOT_MIGRATE = 112;
        public const int SM_CLONE_EXISTS_CANNOT_DELETE = 113;

        public const int SM_SQL_FAILED_TO_ENUMERATE_DB = 10001;
        public const int SM_SQL_FAILED_TO_SCHEDULE = 10002;
        public const int SM_SQL_LOG_REQUIRED = 10003;
        public const int SM_SQL_LOG_NOT_REQUIRED = 10004;
        public const int SM_SQL_RESTORE_VALIDATION_FAILED = 10005;

        public const int SM_COMMUNICATION_FAILED = 20001;
    }

    // These are the various states being exposed to users.
    public enum SMOperationStatus
    {
        OperationDone,
        OperationStarted,
        OperationNotStarted,
        OperationProgress,
        OperationFailed,
        OperationAborted
    }

    // Enums for Disk Param 
    public enum SmDiskParamOption
    {
        AUTO,
        DRIVELETTER,
        VOLUMEMOUNT,
        NONE
    };

    public enum SmDiskSizeUnitType
    {
        MB,
        GB,
        TB,
        PB
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public enum SmSchedulerAction
    {
        /// <summary>
        /// The serialized form is the member name in the empty namespace, so renaming a member
        /// breaks clients.
        /// </summary>
        [EnumMember]
        DoNothing,
        [EnumMember]
        Run,
        [EnumMember]
        End,
        [EnumMember]
        Disable,
        [EnumMember]
        Enable,
        [EnumMember]
        Delete
    }

    public enum SnapInfoStorageType
    {
        Legacy,
        DedicatedLUN,
        SharedLUN,
        CSVLUN,
        CIFSShare
    }

    public enum eLogLevel
    {
        Off,
        Error,
        Warning,
        Info,
        Verbose
    }

    public enum eWebServiceVersion
    {
        /// <summary>
        /// The numeric value equals the suffix, so the numbers can be compared in order.
        /// </summary>
        eWebServiceVersion_10 = 10,
        eWebServiceVersion_11 = 11,
        eWebServiceVersion_12 = 12,
        eWebServiceVersion_13 = 13,
        eWebServiceVersion_14 = 14
    }
}

namespace SMCoreContracts {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="SmRestoreMode", Namespace="")]
    [System.SerializableAttribute()]
    public enum SmRestoreMode : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LCSR = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FLR = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VBSR = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NFS_IN_PLACE = 3,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        FullRestore = 4,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        VerifyOnlyRestore = 5,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Completed = 6,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="SmRetentionType", Namespace="")]
    [System.SerializableAttribute()]
    public enum SmRetentionType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OneTime = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Hourly = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Daily = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Weekly = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Monthly = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unlimited = 5,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        SmUnknownRetentionType = 6,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="SmSchedulerType", Namespace="")]
    [System.SerializableAttribute()]
    public enum SmSchedulerType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OneTime = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Hourly = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Daily = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Weekly = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Monthly = 5,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        DailyMinutes = 6,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        RECURRING = 7,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="SmScriptType", Namespace="")]
    [System.SerializableAttribute()]
    public enum SmScriptType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PRE = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        POST = 1,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="SmServiceControllerStatus", Namespace="")]
    [System.SerializableAttribute()]
    public enum SmServiceControllerStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unavailable = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ContinuePending = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Paused = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PausePending = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Running = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StartPending = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Stopped = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StopPending = 7,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="SmSqlAGBackupType", Namespace="")]
    [System.SerializableAttribute()]
    public enum SmSqlAGBackupType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UsePreferredBackupReplica = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UseSpecifiedBackupReplica = 1,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="SmSqlAgReplicaType", Namespace="")]
    [System.SerializableAttribute()]
    public enum SmSqlAgReplicaType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Primary = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Secondary = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        All = 2,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        AUTO_REPLICA = 3,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="SmSqlBackupType", Namespace="")]
    [System.SerializableAttribute()]
    public enum SmSqlBackupType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FullBackup = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LogBackup = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FullBackupAndLogBackup = 2,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        CopyOnly = 3,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Clone = 4,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        MigrateBackup = 5,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Auto = 6,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        UNKNOWN = 7,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="SmSqlCopyToShareType", Namespace="")]
    [System.SerializableAttribute()]
    public enum SmSqlCopyToShareType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AllDbs = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AgDbOnly = 1,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="SmSqlLogFolderSnapshotRetentionType", Namespace="")]
    [System.SerializableAttribute()]
    public enum SmSqlLogFolderSnapshotRetentionType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DayBase = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CountBase = 1,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="SmSqlLogInShareRetentionType", Namespace="")]
    [System.SerializableAttribute()]
    public enum SmSqlLogInShareRetentionType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DayBase = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CountBase = 1,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="SmSqlLogRestoreType", Namespace="")]
    [System.SerializableAttribute()]
    public enum SmSqlLogRestoreType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        All = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BySpecificDate = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ByTransactionLogs = 3,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        FromLogDirectory = 4,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="SmSqlRecoveryModel", Namespace="")]
    [System.SerializableAttribute()]
    public enum SmSqlRecoveryModel : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Operational = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NonOperational = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReadOnly = 3,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="SmSqlUtmType", Namespace="")]
    [System.SerializableAttribute()]
    public enum SmSqlUtmType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DayBase = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CountBase = 2,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="SmStatus", Namespace="")]
    [System.SerializableAttribute()]
    public enum SmStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        eSuccess = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        eError = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        eWarning = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        eIdle = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        eExecutionOn = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        eExecutionOnWithErr = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        eExecutionDone = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        eExecutionDoneWithErr = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        eExecutionError = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        eCancelOn = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        eCancelErr = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        eCancelled = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        eNotInitialized = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        eInitialized = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        eUnknown = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        eInformation = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        eExecutionSummary = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        eQueued = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        eRetry = 18,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        OkToDelete = 19,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        SmMaxSnapMirrorTransferReached = 20,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="SmStorageResource", Namespace="")]
    [System.SerializableAttribute()]
    public enum SmStorageResource : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SDStorageSystemLUN = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SDStorageVolume = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SDStorageSystemDirectory = 3,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="SmStorageResponseCode", Namespace="")]
    [System.SerializableAttribute()]
    public enum SmStorageResponseCode : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Success = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        No_HostName = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MixedLif = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Invalid_Credentials = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Name_Exists = 5,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="SmTaskCode", Namespace="")]
    [System.SerializableAttribute()]
    public enum SmTaskCode : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Quiesce = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Snapshot = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unquiesce = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetMetadata = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RegisterBackup = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PreRestore = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PreRestoreLockDismountVolume = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Restore = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RestoreMountCopy = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RestoreSFSR = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RestoreSingleFileRestore = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RestoreFromSecondarySMB = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RestoreFromSecondarySAN = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PostRestore = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PostRestoreUnlockMountVolume = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Clone = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeleteClone = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PostDeleteClone = 18,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiscoverResources = 19,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CreateStorage = 20,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CreateStorageCreateLun = 21,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeleteStorage = 22,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeleteStorageDeleteLun = 23,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConnectStorage = 24,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DisconnectStorage = 25,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExpandStorage = 26,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExpandStorageExpandSize = 27,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExpandStorageShrinkSize = 28,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MapLun = 29,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnmapLun = 30,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RescanBus = 31,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CreateWindowFilesystem = 32,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConfigureService = 33,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        SmProcessVms = 34,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="SmTrigger", Namespace="")]
    [System.SerializableAttribute()]
    public enum SmTrigger : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RunOnceTrigger = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DailyTrigger = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WeeklyTrigger = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MonthlyTrigger = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unlimited = 4,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="SmUserGroupObjectType", Namespace="")]
    [System.SerializableAttribute()]
    public enum SmUserGroupObjectType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        User = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Group = 2,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="SmVerificatinResultEnum", Namespace="")]
    [System.SerializableAttribute()]
    public enum SmVerificatinResultEnum : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotVerified = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Verified_OK = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Verified_Failed = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Verified_Partial = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Verify_Running = 4,
    }
}
namespace SMCoreContracts {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum SnapMirrorState {
        
        [System.Xml.Serialization.XmlEnumAttribute("unknown")]
        unknown,
        
        [System.Xml.Serialization.XmlEnumAttribute("uninitialized")]
        uninitialized,
        
        [System.Xml.Serialization.XmlEnumAttribute("snapmirrored")]
        snapmirrored,
        
        [System.Xml.Serialization.XmlEnumAttribute("broken-off")]
        brokenoff,
        
        [System.Xml.Serialization.XmlEnumAttribute("quiesced")]
        quiesced,
        
        [System.Xml.Serialization.XmlEnumAttribute("source")]
        source,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum SnapMirrorStatus {
        
        [System.Xml.Serialization.XmlEnumAttribute("Unknown")]
        Unknown,
        
        [System.Xml.Serialization.XmlEnumAttribute("Idle")]
        Idle,
        
        [System.Xml.Serialization.XmlEnumAttribute("Transfering")]
        Transfering,
        
        [System.Xml.Serialization.XmlEnumAttribute("Pending")]
        Pending,
        
        [System.Xml.Serialization.XmlEnumAttribute("Aborting")]
        Aborting,
        
        [System.Xml.Serialization.XmlEnumAttribute("Migrating")]
        Migrating,
        
        [System.Xml.Serialization.XmlEnumAttribute("Quiescing")]
        Quiescing,
        
        [System.Xml.Serialization.XmlEnumAttribute("Resyncing")]
        Resyncing,
        
        [System.Xml.Serialization.XmlEnumAttribute("Waiting")]
        Waiting,
        
        [System.Xml.Serialization.XmlEnumAttribute("Syncing")]
        Syncing,
        
        [System.Xml.Serialization.XmlEnumAttribute("InSync")]
        InSync,
        
        [System.Xml.Serialization.XmlEnumAttribute("Unrecognized")]
        Unrecognized,
        
        [System.Xml.Serialization.XmlEnumAttribute("Checking")]
        Checking,
        
        [System.Xml.Serialization.XmlEnumAttribute("Fixing")]
        Fixing,
        
        [System.Xml.Serialization.XmlEnumAttribute("Paused")]
        Paused,
        SNAPMIRRORSTATUS_QUIESCED
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum SnapVaultState {
        
        [System.Xml.Serialization.XmlEnumAttribute("uninitialized")]
        uninitialized,
        
        [System.Xml.Serialization.XmlEnumAttribute("snapvaulted")]
        snapvaulted,
        
        [System.Xml.Serialization.XmlEnumAttribute("broken-off")]
        brokenoff,
        
        [System.Xml.Serialization.XmlEnumAttribute("unknown")]
        unknown,
        
        [System.Xml.Serialization.XmlEnumAttribute("source")]
        source,
        
        [System.Xml.Serialization.XmlEnumAttribute("restoring")]
        restoring,
        
        [System.Xml.Serialization.XmlEnumAttribute("quiesced")]
        quiesced,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum SnapVaultStatus {
        
        [System.Xml.Serialization.XmlEnumAttribute("unknown")]
        unknown,
        
        [System.Xml.Serialization.XmlEnumAttribute("idle")]
        idle,
        
        [System.Xml.Serialization.XmlEnumAttribute("transfering")]
        transfering,
        
        [System.Xml.Serialization.XmlEnumAttribute("pending")]
        pending,
        
        [System.Xml.Serialization.XmlEnumAttribute("aborting")]
        aborting,
        
        [System.Xml.Serialization.XmlEnumAttribute("quiescing")]
        quiescing,
        
        [System.Xml.Serialization.XmlEnumAttribute("resyncing")]
        resyncing,
        
        [System.Xml.Serialization.XmlEnumAttribute("restoring")]
        restoring,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum SnaplockType {
        
        [System.Xml.Serialization.XmlEnumAttribute("compliance")]
        compliance,
        
        [System.Xml.Serialization.XmlEnumAttribute("enterprise")]
        enterprise,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum SpaceReserve {
        
        [System.Xml.Serialization.XmlEnumAttribute("volume")]
        volume,
        
        [System.Xml.Serialization.XmlEnumAttribute("file")]
        file,
        
        [System.Xml.Serialization.XmlEnumAttribute("none")]
        none,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum SplitMode {
        
        [System.Xml.Serialization.XmlEnumAttribute("async")]
        @async,
        
        [System.Xml.Serialization.XmlEnumAttribute("sync")]
        sync,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum SplitType {
        
        [System.Xml.Serialization.XmlEnumAttribute("sync")]
        sync,
        
        [System.Xml.Serialization.XmlEnumAttribute("async")]
        @async,
        
        [System.Xml.Serialization.XmlEnumAttribute("off")]
        off,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum StorageSystemCredentialSystemType {
        
        [System.Xml.Serialization.XmlEnumAttribute("Storage System")]
        StorageSystem,
        
        DFM,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum StorageSystemShareShareType {
        
        cifs,
        
        nfs,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum TransferStatus {
        
        [System.Xml.Serialization.XmlEnumAttribute("NotStarted")]
        NotStarted,
        
        [System.Xml.Serialization.XmlEnumAttribute("InProgress")]
        InProgress,
        
        [System.Xml.Serialization.XmlEnumAttribute("Failed")]
        Failed,
        
        [System.Xml.Serialization.XmlEnumAttribute("Success")]
        Success,
        
        [System.Xml.Serialization.XmlEnumAttribute("InvalidBackupVersion")]
        InvalidBackupVersion,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum Try_first {
        
        [System.Xml.Serialization.XmlEnumAttribute("volume_grow")]
        volume_grow,
        
        [System.Xml.Serialization.XmlEnumAttribute("snap_delete")]
        snap_delete,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum VolumeBasedRestore {
        
        [System.Xml.Serialization.XmlEnumAttribute("preview")]
        preview,
        
        [System.Xml.Serialization.XmlEnumAttribute("execute")]
        execute,
        
        [System.Xml.Serialization.XmlEnumAttribute("forceexecute")]
        forceexecute,
        
        [System.Xml.Serialization.XmlEnumAttribute("none")]
        none,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum VolumeBasedRestore1 {
        
        none,
        
        execute,
        
        forceexecute,
        
        preview,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum VolumeManagerType {
        
        [System.Xml.Serialization.XmlEnumAttribute("vxvm")]
        vxvm,
        
        [System.Xml.Serialization.XmlEnumAttribute("lvm")]
        lvm,
        
        [System.Xml.Serialization.XmlEnumAttribute("svm")]
        svm,
        
        [System.Xml.Serialization.XmlEnumAttribute("other")]
        other,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum VolumeState {
        
        [System.Xml.Serialization.XmlEnumAttribute("unrecognized")]
        unrecognized,
        
        [System.Xml.Serialization.XmlEnumAttribute("offline")]
        offline,
        
        [System.Xml.Serialization.XmlEnumAttribute("online")]
        online,
        
        [System.Xml.Serialization.XmlEnumAttribute("partial")]
        @partial,
        
        [System.Xml.Serialization.XmlEnumAttribute("failed")]
        failed,
        
        [System.Xml.Serialization.XmlEnumAttribute("creating")]
        creating,
        
        [System.Xml.Serialization.XmlEnumAttribute("restricted")]
        restricted,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum WhatToDelete {
        
        DeleteAll,
        
        DeleteAllLocal,
        
        DeleteAllRemote,
    }
}
namespace SMCoreContracts {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum iGroupInfoIGroupType {
        
        fcp,
        
        iscsi,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum iGroupInfoOSType {
        
        @default,
        
        solaris,
        
        windows,
        
        hpux,
        
        linux,
        
        aix,
        
        netware,
        
        vmware,
        
        openvms,
    }
}
namespace SMCoreContracts {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    public enum connectorStatusEnum {
        
        Up,
        
        Down,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    public enum connectorTypeEnum {
        
        ETH,
        
        SAS,
        
        FC,
        
        INF,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    public enum diskLedActionEnum {
        
        ON,
        
        BLINK,
        
        OFF,
        
        TEST,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="disk-state")]
    public enum diskstate {
        
        [System.Xml.Serialization.XmlEnumAttribute("disk-not-exist")]
        disknotexist,
        
        [System.Xml.Serialization.XmlEnumAttribute("disk-not-ready")]
        disknotready,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    public enum emsEventSeverityEnum {
        
        EMERG,
        
        ALERT,
        
        CRIT,
        
        ERR,
        
        WARNING,
        
        NOTICE,
        
        INFO,
        
        DEBUG,
        
        MAX,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    public enum fcPortTypeEnum {
        
        N_port,
        
        NL_port,
        
        F_port,
        
        FL_port,
        
        E_port,
        
        U_port,
        
        EX_port,
        
        TE_port,
        
        VE_port,
        
        VEX_port,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    public enum ipProtocolEnum {
        
        IPv4,
        
        IPv6,
    }
    
    public struct logicalBlockAddress {
        
        public long llStartingSectorNumber;
        
        public long llSectorCount;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    public enum lunAdminStateEnum {
        
        online,
        
        offline,
        
        corrupt,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    public enum maxExtentSizeEnum {
        
        maxDefault,
        
        max8K,
        
        max16K,
        
        max32K,
        
        max64K,

        baaas_512,

        baaas_4K,

        baaas_8K,

        baaas_64K,

        extentBased_1M,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    public enum nodeLedStateEnum {
        
        NODELEDSTATEOK,
        
        NODELEDSTATEWARN,
        
        NODELEDSTATEFAIL,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    public enum nodeModuleEnum {
        
        A,
        
        B,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    public enum nodeStateEnum {
        
        OK,
        
        MISSING,
        
        UNINIT,
        
        INITFAIL,
        
        ZOMBIE,
        
        INITIALIZING,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    public enum osTypeEnum {
        
        solaris,
        
        windows,
        
        hpux,
        
        linux,
        
        aix,
        
        netware,
        
        vmware,
        
        openvms,
        
        xen,
        
        hyperv,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    public enum replyCode {
        
        NOSTATUS,
        
        SUCCESS,
        
        ERROR,
        
        PARTIALSUCCESS,
        failed,
        inprocess,
        FAILURE,
        REJECTED,
        BEGIN_UNSPECIFIED_FAILURE,
        TOTAL_FAILURE
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    public enum restWSCmd {
        
        GET,
        
        GETONE,
        
        CREATE,
        
        MODIFY,
        
        DELETE,
        
        ACTION,
        
        LOGIN,
        
        LOGOUT,
        
        SESSION,
        
        BULK,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    public enum shelfLedActionEnum {
        
        EVAC,
        
        IDENTIFY,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    public enum shelfLedStateEnum {
        
        SHELFLEDSTATEOK,
        
        SHELFLEDSTATEWARN,
        
        SHELFLEDSTATEFAIL,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    public enum shelfModuleEnum {
        
        A,
        
        B,
    }
}
namespace SMCoreContracts {
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum StorageSystemOSType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DataOntap = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Flashray = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Eseries = 2,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    [System.SerializableAttribute()]
    public enum TargetPortGroupAsymmetricAccessState : ushort {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ActiveOptimized = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ActiveUnoptimized = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Standby = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unavailable = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Offline = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Transitioning = 16,
    }
}
namespace SMCoreContracts {
    using System.ServiceModel;
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public enum VMWareFileSystemType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VM_FILESYSTEM_UNKNOWN = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VM_FILESYSTEM_VMFS = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VM_FILESYSTEM_NFS = 2,
    }
    
    [System.ServiceModel.ServiceContractAttribute()]
    public interface VMWareManagement {
        
        [System.ServiceModel.OperationContractAttribute(ProtectionLevel=System.Net.Security.ProtectionLevel.EncryptAndSign)]
        SetVsphereConfigSettingResponse SetVsphereConfigSetting(SetVsphereConfigSettingRequest request);
        
        [System.ServiceModel.OperationContractAttribute()]
        GetVsphereConfigSettingResponse GetVsphereConfigSetting(GetVsphereConfigSettingRequest request);
        
        [System.ServiceModel.OperationContractAttribute()]
        RemoveVsphereConfigSettingResponse RemoveVsphereConfigSetting(RemoveVsphereConfigSettingRequest request);
        
        [System.ServiceModel.OperationContractAttribute()]
        GetDatastoreResponse GetDatastores(GetDatastoreRequest request);
        
        [System.ServiceModel.OperationContractAttribute()]
        MapVirtualDiskResponse MapVirtualDisk(MapVirtualDiskRequest request);
        
        [System.ServiceModel.OperationContractAttribute()]
        UnmapVirtualDiskResponse UnmapVirtualDisk(UnmapVirtualDiskRequest request);
        
        [System.ServiceModel.OperationContractAttribute()]
        RescanHypervisorResponse RescanHypervisor(RescanHypervisorRequest request);
    }
    
    public interface VolumeManagement {
        
        FormatVolumeResponse FormatVolume(FormatVolumeRequest request);
    }

    [System.Runtime.Serialization.DataContractAttribute()]
    [System.SerializableAttribute()]
    public enum VolumeSecurityStyle : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NTFS = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Mixed = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unified = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unix = 4,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    [System.SerializableAttribute()]
    public enum Vsc_VirtualMachineFileType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualMachine = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualDisk = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Snapshot = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Swap = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Configuration = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Log = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RawDiskPhysical = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RawDiskVirtual = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        config = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        extendedConfig = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        snapshotList = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        diskDescriptor = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        diskExtent = 12,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    [System.SerializableAttribute()]
    public enum Vsc_VmdkExtentType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FLAT = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SPARSE = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ZERO = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMFS = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMFSSPARSE = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMFSRDM = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMFSRAW = 6,
    }

    [System.Runtime.Serialization.DataContractAttribute()]
    [System.SerializableAttribute()]
    public enum VssBackupType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NON_VSS = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VSS_BASIC = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VSS_MULTI = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VSS_TXF_BACKING = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VSS_TXF_BACKUP = 4,
        [System.Runtime.Serialization.EnumMember]
        SMSnapFull
    }
    
    [System.Runtime.Serialization.DataContractAttribute()]
    [System.SerializableAttribute()]
    public enum VssRequester : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        eUnknownRequester = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        eSnapManagerHyperV = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        eSnapManagerSQL = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        eSnapManagerExchange = 3,
        [System.Runtime.Serialization.EnumMember]
        Afs
    }
    
    [System.Runtime.Serialization.DataContractAttribute()]
    [System.SerializableAttribute()]
    public enum VssSnapShotAttr : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VSS_ATTR_NONE = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VSS_AUTO_RECOVERY = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VSS_TXF_RECOVERY = 2,
    }
}

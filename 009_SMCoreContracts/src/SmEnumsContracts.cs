/*
 * Holds the enums shared across the contracts for availability groups, databases, licensing, jobs,
 * months, operating systems and plugins. Each is marked Serializable and is a data contract in the
 * empty namespace. Every member carries EnumMember without a Value, so its wire string is the
 * member name, and renaming a member changes what peers receive. Numbers follow declaration order
 * from 0 unless a member sets one, and with no Flags attribute each value stands alone.
 */
using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmEnumAgAvailabilityMode
    {
        /// <summary>
        /// Asynchronous is 0, so an unassigned mode reads as asynchronous.
        /// </summary>
        [EnumMemberAttribute()]
        Asynchronous,
        [EnumMemberAttribute()]
        Synchronous
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmEnumAgFailoverMode
    {
        [EnumMemberAttribute()]
        Manual,
        [EnumMemberAttribute()]
        Automatic
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmEnumAgReadableSecondary : int
    {
        /// <summary>
        /// Yes is 0 and Unknown is 3, so a value never set reads as Yes, not Unknown.
        /// </summary>
        [EnumMemberAttribute()]
        Yes,
        [EnumMemberAttribute()]
        No,
        [EnumMemberAttribute()]
        ReadIntent,
        [EnumMemberAttribute()]
        Unknown
    }

    [Serializable]
    [DataContractAttribute(Namespace = "")]
    public enum SmEnumDbAccess : int
    {
        /// <summary>
        /// eUndefined is set to 0 so an unset value reads as undefined; the next two members are 1
        /// and 2.
        /// </summary>
        [EnumMemberAttribute()]
        eUndefined = 0,
        [EnumMemberAttribute()]
        eReadOnlyDb,
        [EnumMemberAttribute()]
        eMovebaleToGaldaLor,
    }

    [Serializable]
    [DataContractAttribute(Namespace = "")]
    public enum SmEnumDbStatus : int
    {
        /// <summary>
        /// AutoClosed is 0, so default(SmEnumDbStatus) is AutoClosed rather than Unknown, which is
        /// 11; the members run in alphabetical order with Unknown appended last.
        /// </summary>
        [EnumMemberAttribute()]
        AutoClosed = 0,
        [EnumMemberAttribute()]
        EmergencyMode,
        [EnumMemberAttribute()]
        Inaccessible,
        [EnumMemberAttribute()]
        Normal,
        [EnumMemberAttribute()]
        Offline,
        [EnumMemberAttribute()]
        Recovering,
        [EnumMemberAttribute()]
        RecoveryPending,
        [EnumMemberAttribute()]
        Restoring,
        [EnumMemberAttribute()]
        Shutdown,
        [EnumMemberAttribute()]
        Standby,
        [EnumMemberAttribute()]
        Suspect,
        [EnumMemberAttribute()]
        Unknown
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmEnumLicenseType
    {
        /// <summary>
        /// None is 0; LICENSE_USER_SPECIFIED is 3 and serializes under that exact spelling.
        /// </summary>
        [EnumMemberAttribute()]
        None,
        [EnumMemberAttribute()]
        Storage,
        [EnumMemberAttribute()]
        Server,
        [EnumMemberAttribute()]
        LICENSE_USER_SPECIFIED,
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmGetFileListOption : int
    {
        /// <summary>
        /// ALL is 0, SMSQL_DATABASE_FILES is 1 and SMSQL_LOG_DIRECTORY is 2.
        /// </summary>
        [EnumMemberAttribute()]
        ALL,
        [EnumMemberAttribute()]
        SMSQL_DATABASE_FILES,
        [EnumMemberAttribute()]
        SMSQL_LOG_DIRECTORY
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmJobPriority
    {
        /// <summary>
        /// Numeric order runs against priority: None is 0, High 1, Medium 2 and Low 3, so an
        /// ascending sort puts High before Low.
        /// </summary>
        [EnumMemberAttribute()]
        None,
        [EnumMemberAttribute()]
        High,
        [EnumMemberAttribute()]
        Medium,
        [EnumMemberAttribute()]
        Low
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmJobStatus
    {
        /// <summary>
        /// None is set to -1, which makes Running 0 and the default value; Completed is 3 and
        /// RunningWithErrors is 9.
        /// </summary>
        [EnumMemberAttribute()]
        None = -1,
        [EnumMemberAttribute()]
        Running,
        [EnumMemberAttribute()]
        Warning,
        [EnumMemberAttribute()]
        Failed,
        [EnumMemberAttribute()]
        Completed,
        [EnumMemberAttribute()]
        Retry,
        [EnumMemberAttribute()]
        Queued,
        [EnumMemberAttribute()]
        Validating,
        [EnumMemberAttribute()]
        CompletedWithVerificationPending,
        [EnumMemberAttribute()]
        New,
        [EnumMemberAttribute()]
        RunningWithErrors
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmMaintenanceStatus
    {
        /// <summary>
        /// Production is 0, so an unset status reads as in production.
        /// </summary>
        [EnumMemberAttribute()]
        Production,
        [EnumMemberAttribute()]
        UnderMaintenance,
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmMonthsofYear
    {
        /// <summary>
        /// January is 0, so each value is its month number minus one: (SmMonthsofYear)3 is April,
        /// not March.
        /// </summary>
        [EnumMemberAttribute]
        January,
        [EnumMemberAttribute]
        February,
        [EnumMemberAttribute]
        March,
        [EnumMemberAttribute]
        April,
        [EnumMemberAttribute]
        May,
        [EnumMemberAttribute]
        June,
        [EnumMemberAttribute]
        July,
        [EnumMemberAttribute]
        August,
        [EnumMemberAttribute]
        September,
        [EnumMemberAttribute]
        October,
        [EnumMemberAttribute]
        November,
        [EnumMemberAttribute]
        December
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmOperatingSystemType
    {
        /// <summary>
        /// Windows is 0, so an unset type reads as Windows.
        /// </summary>
        [EnumMemberAttribute()]
        Windows,
        [EnumMemberAttribute()]
        VSphere,
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmPluginCode : int
    {
        /// <summary>
        /// NONE is set to 0 and the rest count up from it, so DB2 is 10 and
        /// eManageddPlugIn_FilerPreserve is 30.
        /// </summary>
        [EnumMemberAttribute()]
        NONE = 0,
        [EnumMemberAttribute()]
        VSC,
        [EnumMemberAttribute()]
        SDW,
        [EnumMemberAttribute()]
        SMSQL,
        [EnumMemberAttribute()]
        SMCore,
        [EnumMemberAttribute()]
        SMO,
        [EnumMemberAttribute()]
        Server,
        [EnumMemberAttribute()]
        DPCore,
        [EnumMemberAttribute()]
        SdDataOntap,
        [EnumMemberAttribute()]
        SqlPluginDataOntap,
        [EnumMemberAttribute()]
        DB2,
        [EnumMemberAttribute()]
        DOMINO,
        [EnumMemberAttribute()]
        SAP_HANA,
        [EnumMemberAttribute()]
        HANACLI,
        [EnumMemberAttribute()]
        PowerShell,
        [EnumMemberAttribute()]
        RemoteRepoPlugin,
        [EnumMemberAttribute()]
        FileSystem,
        [EnumMemberAttribute()]
        Exchange,
        [EnumMemberAttribute()]
        ExchangeDatabase,
        [EnumMemberAttribute()]
        SC_SPE,
        [EnumMemberAttribute()]
        SCC,
        [EnumMemberAttribute()]
        SMS,
        [EnumMemberAttribute()]
        Common,
        [EnumMemberAttribute()]
        Generic,
        /// <summary>
        /// All is the plain value 24, not a union of the other codes, since the enum has no Flags
        /// attribute.
        /// </summary>
        [EnumMemberAttribute()]
        All,
        [EnumMemberAttribute()]
        SnapVault,
        [EnumMemberAttribute()]
        SmPostScriptPlugin,
        [EnumMemberAttribute()]
        VssPluginCode,
        [EnumMemberAttribute()]
        OnCommandPluginCode,
        [EnumMemberAttribute()]
        Smhd,
        [EnumMemberAttribute()]
        eManageddPlugIn_FilerPreserve,
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmPluginCompatibilityStatus
    {
        /// <summary>
        /// None is 0, Current 1, Upgradable 2 and Unsupported 3.
        /// </summary>
        [EnumMemberAttribute()]
        None,
        [EnumMemberAttribute()]
        Current,
        [EnumMemberAttribute()]
        Upgradable,
        [EnumMemberAttribute()]
        Unsupported
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmPluginInstallStatus
    {
        /// <summary>
        /// ePluginInstallStatusUnknown is 0 and so the default; ePluginStatusInstalled is last at
        /// 6.
        /// </summary>
        [EnumMemberAttribute()]
        ePluginInstallStatusUnknown,
        [EnumMemberAttribute()]
        ePluginPendingForRemoteOperation,
        [EnumMemberAttribute()]
        ePluginInstalling,
        [EnumMemberAttribute()]
        ePluginUpgrading,
        [EnumMemberAttribute()]
        ePluginRemoving,
        [EnumMemberAttribute()]
        ePluginRemoteOperationFailed,
        [EnumMemberAttribute()]
        ePluginStatusInstalled
    }
}

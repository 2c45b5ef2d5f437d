/*
 * Defines the data contracts that carry plugin packages, plugin install and uninstall requests,
 * resource lookups, snapshot discovery, directory listing, plugin info, policy scheduling and
 * policy create, copy, modify, delete and get calls between SMCore services. Every type is a plain
 * DTO marked for DataContractSerializer with an empty XML namespace, and also [Serializable];
 * requests derive from SmRequest, responses from SmResponse, and entities from SmObject.
 * Constructors pre-create lists and policies so callers can add items without null checks. Policy
 * subtypes travel through members declared as SmPolicy or SmAppPolicy only because those base
 * classes list them as known and included types.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

namespace SMCoreContracts
{
    /// <summary>
    /// Describes one package with its version, GUIDs, hash, paths and the plugin packages it
    /// supports. Downloaded and IsCurrent are nullable, so they can stay null, which is distinct
    /// from false.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmSMSPackage : SmObject
    {
        [DataMember(Order = 0)]
        public string SMS_Name { get; set; }
        [DataMember(Order = 1)]
        public string Version { get; set; }
        [DataMember(Order = 2)]
        public string SMS_GUID { get; set; }
        [DataMember(Order = 3)]
        public string Family_GUID { get; set; }
        [DataMember(Order = 4)]
        public string NOW_Path { get; set; }
        [DataMember(Order = 5)]
        public string Hash { get; set; }
        [DataMember(Order = 6)]
        public string Comments { get; set; }
        [DataMember(Order = 7)]
        public bool? Downloaded { get; set; }
        [DataMember(Order = 8)]
        public string Repository_Path { get; set; }
        [DataMember(Order = 9)]
        public List<SmPluginPackage> SupportedPluginPackages { get; set; }
        /// <summary>
        /// DataContractSerializer does not run this constructor when it deserializes, so
        /// SupportedPluginPackages is null, not empty, if the incoming data leaves it out.
        /// </summary>
        public SmSMSPackage()
        {
            SupportedPluginPackages = new List<SmPluginPackage>();
        }
        /// <summary>
        /// IsCurrent is declared after the constructor, but Order 10 still places it last on the
        /// wire, after SupportedPluginPackages at Order 9.
        /// </summary>
        [DataMember(Order = 10)]
        public bool? IsCurrent { get; set; }
    }
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmSMSPluginFamily : SmObject
    {
        [DataMember(Order = 0)]
        public string Family_Name { get; set; }
        [DataMember(Order = 1)]
        public string Family_Short_Name { get; set; }
        [DataMember(Order = 2)]
        public string Family_GUID { get; set; }
        [DataMember(Order = 3)]
        public string Comments { get; set; }
    }
    /// <summary>
    /// Pairs the plugin packages to install with the target hosts; an empty host list leaves the
    /// request with no targets.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmInstallPluginOnHostsRequest : SmRequest
    {
        [DataMember(Order = 0)]
        public List<SmPluginPackage> PluginPackages { get; set; }
        /// <summary>
        /// InstallHosts is a public field, not a property; DataContractSerializer treats a
        /// [DataMember] field the same as a property, so it still serializes at Order 1.
        /// </summary>
        [DataMember(Order = 1)]
        public List<SmHost> InstallHosts;
        public SmInstallPluginOnHostsRequest()
        {
            PluginPackages = new List<SmPluginPackage>();
            InstallHosts = new List<SmHost>();
        }
    }
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmInstallPluginOnHostsResponse : SmResponse
    {
    }
    /// <summary>
    /// Names only the hosts to uninstall from, with no package list, unlike the install request.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmUnInstallPluginOnHostsRequest : SmRequest
    {
        [DataMember(Order = 0)]
        public List<SmHost> UnInstallHosts;
        public SmUnInstallPluginOnHostsRequest()
        {
            UnInstallHosts = new List<SmHost>();
        }
    }
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmUnInstallPluginOnHostsResponse : SmResponse
    {
    }
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetResourceDetailsRequest : SmRequest
    {
        /// <summary>
        /// AppObject is declared as the base SmObject, so any concrete resource type sent here must
        /// be known to the serializer.
        /// </summary>
        [DataMember(Order = 0)]
        public SmObject AppObject { get; set; }
    }
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetResourceInfoResponse : SmResponse
    {
        [DataMember(Order = 0)]
        public SmObject AppObject { get; set; }
    }
    /// <summary>
    /// The KnownType attribute lets AppObject carry an SmSQLServerInstance through
    /// DataContractSerializer; without that registration, a subtype instance in a base-typed member
    /// cannot be deserialized.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    [KnownType(typeof(SmSQLServerInstance))]
    public class SmGetResourceInfoRequest : SmRequest
    {
        [DataMember(Order = 0)]
        public SmObject AppObject { get; set; }
    }
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetResourceDetailsResponse : SmResponse
    {
        [DataMember(Order = 0)]
        public SmObject AppObject { get; set; }
        [DataMember(Order = 1)]
        public List<SmProtectionGroup> ProtectionGroups { get; set; }
        [DataMember(Order = 2)]
        public List<SmPolicy> Policies { get; set; }
        [DataMember(Order = 3)]
        public SmBackup LastBackup { get; set; }
        /// <summary>
        /// The constructor fills only the two lists; LastBackup stays null unless set. On
        /// deserialization the constructor is skipped, so missing lists arrive as null.
        /// </summary>
        public SmGetResourceDetailsResponse()
        {
            ProtectionGroups = new List<SmProtectionGroup>();
            Policies = new List<SmPolicy>();
        }
    }
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmDiscoverSnapshotsRequest : SmRequest
    {
        /// <summary>
        /// Both flags share Order 0, and DataContractSerializer orders members with equal Order
        /// alphabetically, so GetAllSnapshots is written before GetSecondarySnapshots. Both come
        /// before SnapshotLocators at Order 1.
        /// </summary>
        [DataMember(Order = 0)]
        public bool GetAllSnapshots { get; set; }
        [DataMember(Order = 0)]
        public bool GetSecondarySnapshots { get; set; }
        [DataMember(Order = 1)]
        public List<SnapshotLocator> SnapshotLocators { get; set; }
        public SmDiscoverSnapshotsRequest()
        {
            SnapshotLocators = new List<SnapshotLocator>();
        }
    }
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmDiscoverSnapshotsResponse : SmResponse
    {
        /// <summary>
        /// Carries the same SnapshotLocator type the request uses, so locators can pass from
        /// request to response unchanged.
        /// </summary>
        [DataMember(Order = 0)]
        public List<SnapshotLocator> SnapshotLocators { get; set; }
        public SmDiscoverSnapshotsResponse()
        {
            SnapshotLocators = new List<SnapshotLocator>();
        }
    }
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetDirectoriesRequest : SmRequest
    {
        /// <summary>
        /// Holds a single SmPath; the response returns the directories found under it as a list of
        /// SmPath.
        /// </summary>
        [DataMember(Order = 0)]
        public SmPath Path { get; set; }
    }
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetDirectoriesResponse : SmResponse
    {
        [DataMember(Order = 0)]
        public List<SmPath> Directories { get; set; }
        public SmGetDirectoriesResponse()
        {
            Directories = new List<SmPath>();
        }
    }
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetPluginInfoRequest : SmRequest
    {
        /// <summary>
        /// A [DataMember] with no Order is serialized before any ordered members; here it is the
        /// only member, so its position does not matter.
        /// </summary>
        [DataMember()]
        public List<SmPluginInfo> Plugins { get; set; }
        public SmGetPluginInfoRequest()
        {
            Plugins = new List<SmPluginInfo>();
        }
    }
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetPluginInfoResponse : SmResponse
    {
        [DataMember()]
        public List<SmPluginInfo> Plugins { get; set; }
        public SmGetPluginInfoResponse()
        {
            Plugins = new List<SmPluginInfo>();
        }
    }
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetPolicySchedulerDetailsRequest : SmRequest
    {
        /// <summary>
        /// Policies are passed as plain strings, and Policytype is a string rather than the
        /// SmPolicyType enum that SmPolicy uses.
        /// </summary>
        [DataMember(Order = 0)]
        public List<string> Policies { get; set; }
        [DataMember(Order = 1)]
        public string Policytype{ get; set; }
        public SmGetPolicySchedulerDetailsRequest()
        {
            Policies = new List<string>();
        }
    }
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetPolicySchedulerDetailsResponse : SmResponse
    {
        /// <summary>
        /// Returns scheduler details as a flat list of SmKeyValue pairs instead of typed fields.
        /// </summary>
        [DataMember(Order = 0)]
        public List<SmKeyValue> KeyValue { get; set; }
        public SmGetPolicySchedulerDetailsResponse()
        {
            KeyValue = new List<SmKeyValue>();
        }
    }
    /// <summary>
    /// XmlInclude registers subtypes for XmlSerializer, and KnownType does the same for
    /// DataContractSerializer. Both lists name the same seven subtypes: Sql, Vsc, Backup,
    /// Verification, Clone, Restore and Oracle. A new SmPolicy subtype needs both attributes here
    /// before it can travel in any member declared as SmPolicy.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    [XmlInclude(typeof(SmSqlPolicy))]
    [KnownType(typeof(Vsc_Policy))]
    [KnownType(typeof(SmBackupPolicy))]
    [XmlInclude(typeof(SmVerificationPolicy))]
    [XmlInclude(typeof(SmBackupPolicy))]
    [XmlInclude(typeof(SmClonePolicy))]
    [KnownType(typeof(SmVerificationPolicy))]
    [KnownType(typeof(SmSqlPolicy))]
    [XmlInclude(typeof(Vsc_Policy))]
    [KnownType(typeof(SmClonePolicy))]
    [KnownType(typeof(SmRestorePolicy))]
    [XmlInclude(typeof(SmRestorePolicy))]
    [KnownType(typeof(SmOraclePolicy))]
    [XmlInclude(typeof(SmOraclePolicy))]
    public class SmPolicy : SmObject
    {
        /// <summary>
        /// Holds application-specific policy parts; the concrete types allowed in this list are the
        /// ones registered on SmAppPolicy.
        /// </summary>
        [DataMember(Order = 0)]
        public List<SmAppPolicy> AppPolicies { get; set; }
        [DataMember(Order = 1)]
        public string Description { get; set; }
        [DataMember(Order = 2)]
        public string PreScriptPath { get; set; }
        [DataMember(Order = 3)]
        public string PreScriptArguments { get; set; }
        [DataMember(Order = 4)]
        public string PostScriptPath { get; set; }
        [DataMember(Order = 5)]
        public string PostScriptArguments { get; set; }
        [DataMember(Order = 6)]
        public int? ScriptTimeOut { get; set; }
        [DataMember(Order = 7)]
        public DateTime DateModified { get; set; }
        [DataMember(Order = 8)]
        public DateTime DateCreated { get; set; }
        [DataMember(Order = 9)]
        public SmSchedule Schedule { get; set; }
        [DataMember(Order = 10)]
        public SmPolicyType PolicyType { get; set; }
        [DataMember(Order = 11)]
        public SmPluginCode PluginPolicyType { get; set; }
        /// <summary>
        /// DateCreated and DateModified come from two separate DateTime.Now reads in local time, so
        /// they can differ by a few ticks. Deserialization skips this constructor and keeps the
        /// values sent.
        /// </summary>
        public SmPolicy()
        {
            AppPolicies = new List<SmAppPolicy>();
            DateCreated = DateTime.Now;
            DateModified = DateTime.Now;
        }
    }
    /// <summary>
    /// Derived members are serialized after every SmPolicy member, so Order restarts at 0 here. For
    /// example, CloneFromType follows PluginPolicyType (base Order 11) on the wire.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmClonePolicy : SmPolicy
    {
        [DataMember(Order = 0)]
        public SmCloneType CloneFromType { get; set; }
        [DataMember(Order = 1)]
        public bool DeleteCloneOnScheduleExpiry { get; set; }
        /// <summary>
        /// BackupPolicyId and BackupPolicyName both use Order 2, so they are written
        /// alphabetically, Id before Name.
        /// </summary>
        [DataMember(Order = 2)]
        public long BackupPolicyId { get; set; }
        [DataMember(Order = 2)]
        public string BackupPolicyName { get; set; }
    }
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmVerificationPolicy : SmPolicy
    {
        /// <summary>
        /// Apart from the string members, every member here is a bool or a nullable int. The DBCC_
        /// flags and DBCC_ExtraString are carried as given, with no cross-checking in this class.
        /// </summary>
        [DataMember(Order = 0)]
        public bool RunDBverify { get; set; }
        [DataMember(Order = 1)]
        public bool RunLogVerify { get; set; }
        [DataMember(Order = 2)]
        public bool VerifyOnSnapMirror_Destination { get; set; }
        [DataMember(Order = 3)]
        public bool VerifyOnSnapVault_Destination { get; set; }
        [DataMember(Order = 4)]
        public int? NumBackups { get; set; }
        [DataMember(Order = 5)]
        public int? VerifyType { get; set; }
        [DataMember(Order = 6)]
        public bool UpdateMirrorAfterVerify { get; set; }
        [DataMember(Order = 7)]
        public bool UpdateVaultAfterVerify { get; set; }
        [DataMember(Order = 8)]
        public string SnapVaultLabel { get; set; }
        [DataMember(Order = 9)]
        public bool DBCC_NoIndex { get; set; }
        [DataMember(Order = 10)]
        public bool DBCC_AllErrMsg { get; set; }
        [DataMember(Order = 11)]
        public bool DBCC_NoInfoMsg { get; set; }
        [DataMember(Order = 12)]
        public bool DBCC_TabLock { get; set; }
        [DataMember(Order = 13)]
        public bool DBCC_PhyOnly { get; set; }
        [DataMember(Order = 14)]
        public string DBCC_ExtraString { get; set; }
    }
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmRestorePolicy : SmPolicy
    {
        /// <summary>
        /// The restore options are nullable bools, so each one can be left unset, which is distinct
        /// from an explicit false.
        /// </summary>
        [DataMember(Order = 0)]
        public SmSqlRecoveryModel RecoveryModel { get; set; }
        [DataMember(Order = 1)]
        public bool? RestoreWhenOnline { get; set; }
        [DataMember(Order = 2)]
        public bool? CreateTransactionLog { get; set; }
        [DataMember(Order = 3)]
        public bool? RetainReplicationSettings { get; set; }
        [DataMember(Order = 4)]
        public bool? FailOnTransactionLogBackupFailure { get; set; }
        [DataMember(Order = 5)]
        public string LogPath { get; set; }
    }
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmBackupPolicy : SmPolicy
    {
        /// <summary>
        /// The base constructor runs first, so a new SmBackupPolicy also gets an empty AppPolicies
        /// list and both timestamps. After that, PolicyType is set to Backup and
        /// MirrorVaultUpdateRetryCount defaults to 7. When DataContractSerializer deserializes,
        /// neither default is applied; a missing retry count stays null.
        /// </summary>
        public SmBackupPolicy()
        {
            PolicyType = SmPolicyType.Backup;
            MirrorVaultUpdateRetryCount = 7;
        }
        [DataMember(Order = 0)]
        public bool ApplySnapvaultUpdate { get; set; }
        [DataMember(Order = 1)]
        public bool? ApplyRetention { get; set; }
        /// <summary>
        /// RetentionCount (int?) and RetentionDays (double?) are both nullable, so either can be
        /// absent. ApplyRetention is also nullable rather than a plain bool.
        /// </summary>
        [DataMember(Order = 2)]
        public int? RetentionCount { get; set; }
        [DataMember(Order = 3)]
        public double? RetentionDays { get; set; }
        [DataMember(Order = 4)]
        public bool? ApplySnapMirrorUpdate { get; set; }
        [DataMember(Order = 5)]
        public string SnapVaultLabel { get; set; }
        [DataMember(Order = 6)]
        public int? MirrorVaultUpdateRetryCount { get; set; }
    }
    /// <summary>
    /// Has no members of its own and acts only as the declared element type of
    /// SmPolicy.AppPolicies. Both attribute lists register the same five subtypes: Sc, Vsc, Sql,
    /// Oracle and Verification. SmVerificationPolicy appears here as well as under SmPolicy.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    [KnownType(typeof(SmScPolicy))]
    [KnownType(typeof(Vsc_Policy))]
    [XmlInclude(typeof(Vsc_Policy))]
    [KnownType(typeof(SmSqlPolicy))]
    [XmlInclude(typeof(SmSqlPolicy))]
    [KnownType(typeof(SmOraclePolicy))]
    [XmlInclude(typeof(SmOraclePolicy))]
    [XmlInclude(typeof(SmVerificationPolicy))]
    [KnownType(typeof(SmVerificationPolicy))]
    [XmlInclude(typeof(SmScPolicy))]
    public class SmAppPolicy : SmObject
    {
    }
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmCopyPolicyRequest : SmRequest
    {
        /// <summary>
        /// The default Policy is a plain SmPolicy; a caller copying a subtype must assign that
        /// instance, or the subtype's members are not sent.
        /// </summary>
        public SmCopyPolicyRequest()
        {
            Policy = new SmPolicy();
        }
        [DataMember(Order = 0)]
        public string NewPolicyName { get; set; }
        [DataMember(Order = 1)]
        public SmPolicy Policy { get; set; }
    }
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmCopyPolicyResponse : SmResponse
    {
        public SmCopyPolicyResponse()
        {
            Policy = new SmPolicy();
        }
        [DataMember(Order = 0)]
        public SmPolicy Policy { get; set; }
    }
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmCreatePolicyRequest : SmRequest
    {
        /// <summary>
        /// As with copy, the constructor supplies a base SmPolicy. Assign the concrete subtype
        /// before sending so its extra members are serialized.
        /// </summary>
        public SmCreatePolicyRequest()
        {
            Policy = new SmPolicy();
        }
        [DataMember(Order = 0)]
        public SmPolicy Policy { get; set; }
        [DataMember(Order = 1)]
        public string ProtectionGroupName { get; set; }
        [DataMember(Order = 2)]
        public bool RequestForward { get; set; }
    }
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmCreatePolicyResponse : SmResponse
    {
        public SmCreatePolicyResponse()
        {
            Policy = new SmPolicy();
        }
        [DataMember(Order = 0)]
        public SmPolicy Policy { get; set; }
    }
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmModifyPolicyRequest : SmRequest
    {
        /// <summary>
        /// Carries the same members as the create request, plus ModifySchedulerType at Order 3.
        /// </summary>
        public SmModifyPolicyRequest()
        {
            Policy = new SmPolicy();
        }
        [DataMember(Order = 0)]
        public SmPolicy Policy { get; set; }
        [DataMember(Order = 1)]
        public string ProtectionGroupName { get; set; }
        [DataMember(Order = 2)]
        public bool RequestForward { get; set; }
        [DataMember(Order = 3)]
        public bool ModifySchedulerType { get; set; }
    }
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmModifyPolicyResponse : SmResponse
    {
        public SmModifyPolicyResponse()
        {
            Policy = new SmPolicy();
        }
        [DataMember(Order = 0)]
        public SmPolicy Policy { get; set; }
    }
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmDeletePolicyRequest : SmRequest
    {
        /// <summary>
        /// Deletion takes a list, so one request can name several policies; an empty list is what a
        /// new request starts with.
        /// </summary>
        public SmDeletePolicyRequest()
        {
            Policies = new List<SmPolicy>();
        }
        [DataMember(Order = 0)]
        public List<SmPolicy> Policies { get; set; }
        [DataMember(Order = 1)]
        public string ProtectionGroupName { get; set; }
        [DataMember(Order = 2)]
        public bool RequestForward { get; set; }
    }
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmDeletePolicyResponse : SmResponse
    {
    }
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetPolicyRequest : SmRequest
    {
        /// <summary>
        /// Policy works as the query template, and the two bool flags narrow what is returned. Both
        /// flags default to false.
        /// </summary>
        public SmGetPolicyRequest()
        {
            Policy = new SmPolicy();
        }
        [DataMember(Order = 0)]
        public SmPolicy Policy { get; set; }
        [DataMember(Order = 1)]
        public string ProtectionGroupName { get; set; }
        [DataMember(Order = 2)]
        public bool GetAttachedPoliciesOnly { get; set; }
        [DataMember(Order = 3)]
        public bool GetBasicPolicies { get; set; }
    }
    [DataContract(Namespace = "")]
    [Serializable]
    [KnownType(typeof(SmPolicy))]
    public class SmGetPolicyResponse : SmResponse
    {
        /// <summary>
        /// KnownType(SmPolicy) registers the list's element type; the subtypes inside PolicyInfo
        /// resolve through the attributes on SmPolicy itself.
        /// </summary>
        public SmGetPolicyResponse()
        {
            PolicyInfo = new List<SmPolicy>();
        }
        [DataMember(Order = 0)]
        public List<SmPolicy> PolicyInfo { get; set; }
    }
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmSchedule
    {
        public SmSchedule()
        {
        }
        [DataMember(Order = 0)]
        public string TaskName { get; set; }
        [DataMember(Order = 1)]
        public List<string> Hosts { get; set; }
        [DataMember(Order = 2)]
        public DateTime? StartTime { get; set; }
        [DataMember(Order = 3)]
        public string DaysoftheMonth { get; set; }
        [DataMember(Order = 4)]
        public string MonthsofTheYear { get; set; }
        [DataMember(Order = 5)]
        public short? DaysInterval { get; set; }
        [DataMember(Order = 6)]
        public string DaysOfTheWeek { get; set; }
        [DataMember(Order = 7)]
        public bool AllowDefaults { get; set; }
        [DataMember(Order = 8)]
        public bool ReplaceJobIfExist { get; set; }
        [DataMember(Order = 9)]
        public string UserName { get; set; }
        [DataMember(Order = 10)]
        public string Password { get; set; }
        [DataMember(Order = 11)]
        public SmSchedulerType SchedulerType { get; set; }
        [DataMember(Order = 12)]
        public int? RepeatTask_Every_Hour { get; set; }
        [DataMember(Order = 13)]
        public int? IntervalDuration { get; set; }
        [DataMember(Order = 14)]
        public DateTime? EndTime { get; set; }
        [DataMember(Order = 15)]
        public bool? LocalScheduler { get; set; }
        [DataMember(Order = 16)]
        public bool? AppType { get; set; }
        [DataMember(Order = 17)]
        public SmAuthMode? AuthMode { get; set; }
        /// <summary>
        /// SchedulerSQLInstance is declared as SmObject, so the concrete instance type must be
        /// registered with the serializer wherever schedules are sent.
        /// </summary>
        [DataMember(Order = 18)]
        public SmObject SchedulerSQLInstance { get; set; }
        [DataMember(Order = 19)]
        public int? MonthlyFrequency { get; set; }
    }
}

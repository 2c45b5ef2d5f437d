/*
 * Property bags whose Parameter attributes let PowerShell bind them as extra, dynamic parameters
 * of a command once an instance is handed to it. Scheduling and pre/post script options sit in the
 * base class. The general backup holder adds SnapMirror, SnapVault and retention options, and the
 * SQL backup holder extends it further; the clone and verification holders each extend the base
 * directly. Every property from the base through the verification holder joins the "BackupOrClone"
 * parameter set. Non-nullable value-type properties read as their default (zero, false or a switch
 * not present) when omitted, while nullable ones read as null.
 */
using SMCoreContracts;
using System;
using System.Management.Automation;

namespace SmPSSnapin
{
    /// <summary>
    /// Root of the scheduling holder hierarchy: every derived holder inherits these scheduling and
    /// script properties, so one derived instance exposes both its own options and these.
    /// </summary>
    public class BackupOrCloneDynamicParameters
    {
        /// <summary>
        /// Private, so derived classes cannot see it and each declares its own constant with the
        /// same text; if one copy were changed, that class's properties would move to a different
        /// parameter set from the inherited ones.
        /// </summary>
        private const string ParameterSetName = "BackupOrClone";

        /// <summary>
        /// ScheduleType Name
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "ScheduleType",
           ParameterSetName = ParameterSetName)]
        public SmSchedulerType ScheduleType
        {
            // A non-nullable enum, so when the caller omits it the property holds the enum's zero
            // value and a reader cannot tell that apart from an explicit choice of that value.
            get;
            set;
        }

        /// <summary>
        /// SchedulerType Name
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "SchedulerType",
           ParameterSetName = ParameterSetName)]
        public SmAuthMode SchedulerType
        {
            // Bound from the command line or from a same-named property of a pipeline object; when
            // omitted it holds SmAuthMode's zero value.
            get;
            set;
        }

        /// <summary>
        /// Date time for the scheduler
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Date time for the scheduler",
           ParameterSetName = ParameterSetName)]
        public Nullable<DateTime> StartTime
        {
            // Nullable, so null marks "not given", unlike the plain int and short properties
            // below, which fall back to zero.
            get;
            set;
        }

        /// <summary>
        /// End Date time for the scheduler
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "End Date time for the scheduler",
           ParameterSetName = ParameterSetName)]
        public Nullable<DateTime> EndTime
        {
            // Independent of StartTime in this class; nothing here relates the two, and either can
            // be null while the other is set.
            get;
            set;
        }

        /// <summary>
        /// Hourly duration
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Hourly duration",
           ParameterSetName = ParameterSetName)]
        public int RepeatTask_Every_Hour
        {
            // Plain int, so omission leaves 0; a reader must treat 0 as "not set" or as a real
            // value, since the two are indistinguishable.
            get;
            set;
        }

        /// <summary>
        /// DaysInterval
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "DaysInterval",
           ParameterSetName = ParameterSetName)]
        public short DaysInterval
        {
            // A short, so PowerShell's conversion fails at binding for values outside
            // -32768..32767, for example 40000, before any command code runs.
            get;
            set;
        }

        /// <summary>
        /// DaysOfTheWeek
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "DaysOfTheWeek",
           ParameterSetName = ParameterSetName)]
        public string DaysOfTheWeek
        {
            // Free text with no ValidateSet or pattern, so any string, including an empty one,
            // binds; null when omitted.
            get;
            set;
        }

        /// <summary>
        /// MonthofTheYear
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "MonthofTheYear",
           ParameterSetName = ParameterSetName)]
        public string MonthofTheYear
        {
            // Same binding as DaysOfTheWeek: unchecked text, null when omitted.
            get;
            set;
        }

        /// <summary>
        /// DaysoftheMonth
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "DaysoftheMonth",
           ParameterSetName = ParameterSetName)]
        public string DaysoftheMonth
        {
            // Unchecked text as well; any parsing into day numbers happens elsewhere.
            get;
            set;
        }

        /// <summary>
        /// Pre script file UNC path with proper privileges for scripts accessibility, ('\\\\server\\share\\path\\file' for Universal Naming Convention (UNC) names).
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Pre script file UNC path with proper privileges for scripts accessibility, ('\\\\server\\share\\path\\file' for Universal Naming Convention (UNC) names).",
           ParameterSetName = ParameterSetName)]
        public string PreScriptCommand
        {
            // Stored only as text; nothing in this class checks that the path exists or has UNC
            // form.
            get;
            set;
        }

        /// <summary>
        /// PreScriptArguments
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "PreScriptArguments",
           ParameterSetName = ParameterSetName)]
        public string PreScriptArguments
        {
            // Kept apart from PreScriptCommand, so the path and its arguments bind as two separate
            // strings; either may be null independently.
            get;
            set;
        }

        /// <summary>
        /// Post script file UNC path with proper privileges for scripts accessibility, ('\\\\server\\share\\path\\file' for Universal Naming Convention (UNC) names).
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Post script file UNC path with proper privileges for scripts accessibility, ('\\\\server\\share\\path\\file' for Universal Naming Convention (UNC) names).",
           ParameterSetName = ParameterSetName)]
        public string PostScriptCommand
        {
            // Like PreScriptCommand, held as unchecked text and null when omitted.
            get;
            set;
        }

        /// <summary>
        /// PostScriptArguments
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "PostScriptArguments",
           ParameterSetName = ParameterSetName)]
        public string PostScriptArguments
        {
            // Paired with PostScriptCommand in the same way as the pre-script arguments.
            get;
            set;
        }

        /// <summary>
        /// Script timeout
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Script timeout",
           ParameterSetName = ParameterSetName)]
        public int ScriptTimeOut
        {
            // Plain int, so omission yields 0 and an explicit 0 looks the same to a reader.
            get;
            set;
        }
    }

    /// <summary>
    /// Adds SnapMirror/SnapVault update, saved-state and retention options on top of the scheduling
    /// and script options it inherits.
    /// </summary>
    public class BackupDynamicParameters : BackupOrCloneDynamicParameters
    {
        /// <summary>
        /// Must match the base class's text so these properties share one parameter set with the
        /// inherited ones.
        /// </summary>
        private const string ParameterSetName = "BackupOrClone";

        /// <summary>
        /// UpdateSnapMirrorAfterbackup
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Update SnapMirror after backup.",
           ParameterSetName = ParameterSetName)]
        public SwitchParameter UpdateSnapMirrorAfterbackup
        {
            // A switch: omitted means IsPresent is false; supplied by pipeline property name, the
            // incoming value is converted to a switch.
            get;
            set;
        }

        /// <summary>
        /// UpdateSnapVaultAfterbackup
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Update SnapVault after backup.",
           ParameterSetName = ParameterSetName)]
        public SwitchParameter UpdateSnapVaultAfterbackup
        {
            // Same switch behaviour as UpdateSnapMirrorAfterbackup and independent of it, so both,
            // either or neither may be set.
            get;
            set;
        }

        /// <summary>
        /// MirrorVaultUpdateRetryCount
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Number of retries to ensure SnapMirror/SnapVault update is triggered.",
           ParameterSetName = ParameterSetName)]
        public Nullable<int> MirrorVaultUpdateRetryCount
        {
            // Nullable, so null means no retry count was given, as distinct from an explicit 0.
            get;
            set;
        }

        /// <summary>
        /// SnapVaultLabel
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           ParameterSetName = ParameterSetName)]
        public string SnapVaultLabel
        {
            // Unchecked text, null when omitted.
            get;
            set;
        }

        /// <summary>
        /// Allow Saved State Backup
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Allow Saved State Backup.",
           ParameterSetName = ParameterSetName)]
        public string AllowSavedStateBackup
        {
            // A string rather than a switch, so the caller must pass a text argument instead of
            // naming it as a flag.
            get;
            set;
        }

        /// <summary>
        /// Backup In Excess Of Days
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Backup in inexcess of days.",
           ParameterSetName = ParameterSetName)]
        public Nullable<int> DeleteBackupInExcess
        {
            // Nullable count; null means no count-based retention was asked for, while 0 is passed
            // through as a real value.
            get;
            set;
        }

        /// <summary>
        /// Backups Older Than Days
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Backup of older than days.",
           ParameterSetName = ParameterSetName)]
        public Nullable<double> DeleteBackupOlderThan
        {
            // A double, so fractional days bind as given, for example 1.5 stays 1.5 rather than
            // rounding to 1 or 2; null when omitted.
            get;
            set;
        }
    }

    /// <summary>
    /// Extends the general backup holder, so one instance exposes the scheduling, script,
    /// mirror/vault and retention options plus the SQL-specific ones below.
    /// </summary>
    public class SMSQLBackupDynamicParameters : BackupDynamicParameters
    {
        /// <summary>
        /// Kept equal to the base constants so every inherited and local property stays in the one
        /// set.
        /// </summary>
        private const string ParameterSetName = "BackupOrClone";
        /// <summary>
        /// UTM Type
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Up-to-minute retention type.",
           ParameterSetName = ParameterSetName)]
        public Nullable<SmSqlUtmType> UtmType
        {
            // Nullable enum: null when omitted, so callers can tell "no up-to-minute type chosen"
            // from any real member.
            get;
            set;
        }

        /// <summary>
        /// UTM Count
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Up-to-minute retention by count.",
           ParameterSetName = ParameterSetName)]
        public Nullable<int> UtmCount
        {
            // Nullable; null when no count was given.
            get;
            set;
        }

        /// <summary>
        /// UTM Days
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Up-to-minute retention by days.",
           ParameterSetName = ParameterSetName)]
        public Nullable<double> UtmDays
        {
            // A double like DeleteBackupOlderThan, so fractional values bind unchanged; null when
            // omitted.
            get;
            set;
        }

        /// <summary>
        /// SQL backup types
        /// </summary>
        [Parameter(Mandatory = true,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "SQL backup type.",
           ParameterSetName = ParameterSetName)]
        public Nullable<SmSqlBackupType> SqlBackupType
        {
            // The only mandatory property in this holder; while this holder's parameters apply,
            // PowerShell prompts for it in an interactive session or fails binding otherwise, so
            // the command body never runs without a value.
            get;
            set;
        }

        /// <summary>
        /// Databases Per Group
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Maximum number of databases in a group. NOTE: This is applicable only for full backup.",
           ParameterSetName = ParameterSetName)]
        public Nullable<int> DatabasesPerGroup
        {
            // Nullable; null when not given.
            get;
            set;
        }

        /// <summary>
        /// Determines whether the full backup is a copy only backup.
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Determines whether the full backup is a copy only backup.",
           ParameterSetName = ParameterSetName)]
        public bool CopyOnlyBackup
        {
            // A bool rather than a switch, so it takes an argument such as -CopyOnlyBackup $true;
            // omitted, it reads false.
            get;
            set;
        }

        /// <summary>
        /// VerificationAfterBackup
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Determines whether to run verification after full backup or not.",
           ParameterSetName = ParameterSetName)]
        public Nullable<SwitchParameter> VerificationAfterBackup
        {
            // A nullable switch gives three states: null when omitted, IsPresent true when named,
            // and IsPresent false when written as -VerificationAfterBackup:$false.
            get;
            set;
        }

        /// <summary>
        /// Verification policy used to run verification after full backup
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Verification policy used to run verification after backup.",
           ParameterSetName = ParameterSetName)]
        public string VerificationPolicy
        {
            // Unchecked text, null when omitted.
            get;
            set;
        }

        /// <summary>
        /// Availability Group backup type
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Availability Group backup type.",
           ParameterSetName = ParameterSetName)]
        public Nullable<SmSqlAGBackupType> AGBackupType
        {
            // Nullable enum, null when omitted.
            get;
            set;
        }

        /// <summary>
        /// Availability group backup on type
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Availability Group backup replica type.",
           ParameterSetName = ParameterSetName)]
        public Nullable<SmSqlAgReplicaType> AGBackupReplicaType
        {
            // Nullable enum, null when omitted.
            get;
            set;
        }

        /// <summary>
        /// Availability Group backup minimum priority required
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Availability Group backup minimum priority.",
           ParameterSetName = ParameterSetName)]
        public Nullable<int> AGBackupPriorityMinimum
        {
            // Nullable and without a range attribute, so any int binds; null when omitted.
            get;
            set;
        }

        /// <summary>
        /// Availability Group backup maximum priority required
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Availability Group backup maximum priority.",
           ParameterSetName = ParameterSetName)]
        public Nullable<int> AGBackupPriorityMaximum
        {
            // Also nullable and unranged; this class does not compare it with
            // AGBackupPriorityMinimum.
            get;
            set;
        }

        /// <summary>
        /// Create Log Folder Snapshot
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Create Log Folder snapshot.",
           ParameterSetName = ParameterSetName)]
        public SwitchParameter CreateLogFolderSnapshot
        {
            // A plain switch, so omission reads as not present.
            get;
            set;
        }

        /// <summary>
        /// Enable Log Folder Snapshot Retention
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Enable Log Folder snapshot retention.",
           ParameterSetName = ParameterSetName)]
        public SwitchParameter EnableLogFolderSnapshotRetention
        {
            // A plain switch, independent of CreateLogFolderSnapshot in this class.
            get;
            set;
        }

        /// <summary>
        /// Number of Log Folder Snapshots
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Delete Log Folder snapshot in excess of count.",
           ParameterSetName = ParameterSetName)]
        public Nullable<int> DeleteLogFolderSnapshotInExcess
        {
            // Nullable count; null when omitted.
            get;
            set;
        }

        /// <summary>
        /// Number of days for which the Log Folder backups are to be retained
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Delete Log Folder snapshot that are older than days.",
           ParameterSetName = ParameterSetName)]
        public Nullable<double> DeleteLogFolderSnapshotOlderThan
        {
            // A double, so fractional days such as 0.5 bind unchanged; null when omitted.
            get;
            set;
        }

        /// <summary>
        /// VerifyLogBackup
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Enable Log backup verification after backup.",
           ParameterSetName = ParameterSetName)]
        public SwitchParameter VerifyLogBackup { get; set; }
    }

    /// <summary>
    /// Sibling of the backup holders: it inherits only the scheduling and script options, not the
    /// mirror, vault or retention ones.
    /// </summary>
    public class SMSQLCloneDynamicParameters : BackupOrCloneDynamicParameters
    {
        /// <summary>
        /// Matches the base constant so inherited and local properties share one set.
        /// </summary>
        private const string ParameterSetName = "BackupOrClone";

        /// <summary>
        /// DeleteCloneOnScheduleExpiry
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Delete clone on Schedule expiry.",
           ParameterSetName = ParameterSetName)]
        public SwitchParameter DeleteCloneOnScheduleExpiry
        {
            // A plain switch; omitted reads as not present.
            get;
            set;
        }

        /// <summary>
        /// BackupPolicyName
        /// </summary>
        [Parameter(Mandatory = true,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "BackupPolicyName.",
           ParameterSetName = ParameterSetName)]
        public string BackupPolicyName
        {
            // Mandatory string: PowerShell rejects null or an empty string for it and prompts or
            // fails binding when it is missing.
            get;
            set;
        }

        /// <summary>
        /// CloneType
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "CloneType.",
           ParameterSetName = ParameterSetName)]
        public SmCloneType CloneType
        {
            // Non-nullable enum, so omission leaves the enum's zero value.
            get;
            set;
        }
    }

    /// <summary>
    /// Another sibling of the backup holders, adding verification and DBCC options to the inherited
    /// scheduling and script options.
    /// </summary>
    public class SMSQLVerificationDynamicParameters : BackupOrCloneDynamicParameters
    {
        /// <summary>
        /// Matches the base constant so inherited and local properties share one set.
        /// </summary>
        private const string ParameterSetName = "BackupOrClone";

        /// <summary>
        /// VerifyOnSecondary
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = false,
           HelpMessage = "Verification on secondary.",
           ParameterSetName = ParameterSetName)]
        public Nullable<SwitchParameter> VerifyOnSecondary
        {
            // Unlike most properties here, pipeline binding by property name is off, so it can
            // only be given on the command line.
            get;
            set;
        }

        /// <summary>
        /// NumOfBackups
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = false,
           HelpMessage = "Number of backups to be verified.",
           ParameterSetName = ParameterSetName)]
        public Nullable<int> NumOfBackups
        {
            // Command-line only as well; nullable, null when omitted.
            get;
            set;
        }

        /// <summary>
        /// DBCC_NOINDEX
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = false,
           HelpMessage = "DBCC options NOINDEX.",
           ParameterSetName = ParameterSetName)]
        [Alias("noind")]
        public Nullable<SwitchParameter> DBCC_NOINDEX
        {
            // The alias lets callers write -noind; this one also ignores pipeline properties,
            // unlike the DBCC switches that follow.
            get;
            set;
        }

        /// <summary>
        /// DBCC_ALL_ERRORMSGS
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "DBCC options ALL_ERRORMSGS.",
           ParameterSetName = ParameterSetName)]
        [Alias("allerr")]
        public Nullable<SwitchParameter> DBCC_ALL_ERRORMSGS
        {
            // Nullable switch: null omitted, otherwise present or explicitly false; -allerr is
            // accepted as an alias.
            get;
            set;
        }

        /// <summary>
        /// DBCC_NO_INFOMSGS
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "DBCC options NO_INFOMSGS.",
           ParameterSetName = ParameterSetName)]
        [Alias("noinfo")]
        public Nullable<SwitchParameter> DBCC_NO_INFOMSGS
        {
            // Same three-state switch shape; -noinfo is its alias.
            get;
            set;
        }


        /// <summary>
        /// DBCC_TABLOCK
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "DBCC options TABLOCK.",
           ParameterSetName = ParameterSetName)]
        [Alias("tablock")]
        public Nullable<SwitchParameter> DBCC_TABLOCK
        {
            // Same shape; -tablock is its alias.
            get;
            set;
        }

        /// <summary>
        /// DBCC_PHYSICALONLY
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "DBCC options PHYSICAL_ONLY.",
           ParameterSetName = ParameterSetName)]
        [Alias("phy")]
        public Nullable<SwitchParameter> DBCC_PHYSICALONLY
        {
            // Same shape; -phy is its alias.
            get;
            set;
        }
    }

    /// <summary>
    /// Stands alone, outside the scheduling hierarchy, and carries a single mandatory option.
    /// </summary>
    public class SMSQLPluginConfigurationDynamicParameters
    {
        private const string ParameterSetName = "SMSQLPluginConfiguration";

        /// <summary>
        /// LogDirectory Name
        /// </summary>
        [Parameter(Mandatory = true,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "SQL Log Directory path.")]
        public string LogDirectory
        {
            // The attribute names no parameter set, so PowerShell puts it in every set of the
            // command; being mandatory, it must be supplied whichever set is chosen.
            get;
            set;
        }
    }
}

/*
 * Creates a backup, clone or verification policy from cmdlet input. GetDynamicParameters picks a
 * dynamic-parameter object from PolicyType and PluginPolicyType and stores it in context and a
 * typed field. ValidateInput calls GetDynamicParameters if context is still unset, then checks and
 * defaults those values. CreatePolicy builds the matching SmPolicy subtype. AddGenericPolicy fills
 * in the name, scripts and schedule, and for SQL backups AddSqlPolicy appends the SQL settings.
 * The request goes through the policy proxy, and the created policy, its schedule and the app
 * policies are written to the pipeline.
 */
namespace SmPSSnapin
{
    using System;
    using System.Collections.Generic;
    using System.Management.Automation;
    using System.Text;

    using SMCoreContracts;

    using SnapMgrContracts;
    using SnapMgrCoreResource;

    using SnapManager.PSModule;
    using System.Linq.Expressions;
    using SnapManager.SMSProxy;

    /// <summary>
    /// Exposed as Add-SmPolicy. Through IDynamicParameters, the extra parameters offered depend on
    /// the PolicyType and PluginPolicyType values already supplied.
    /// </summary>
    [Cmdlet(VerbsCommon.Add, "SmPolicy", SupportsShouldProcess = true)]
    public class PSAddPolicy : PSCmdLetBase, IDynamicParameters
    {
        /// <summary>
        /// Policy Name to be used while registering with SnapManager
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Policy Name ")]
        public string PolicyName { get; set; }

        /// <summary>
        /// Type of policy to be used while creating a policy
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "policyType ")]
        public SmPolicyType PolicyType { get; set; }

        /// <summary>
        /// Plugin code for application specific policy.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Type of an application policy.")]
        [ValidateSet("MSFT_SQL", "VSC", "SCW")]
        public PluginCode PluginPolicyType { get; set; }

        /// <summary>
        /// Description about the policy to be created.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Description about the policy")]
        public string Description { set; get; }

        /// <summary>
        /// Each of these fields is filled by GetDynamicParameters; a field stays null when its
        /// policy/plugin combination does not apply.
        /// </summary>
        private SMSQLBackupDynamicParameters backupSMSQLContext = null;
        private SMSQLCloneDynamicParameters cloneContext = null;
        private SMSQLVerificationDynamicParameters verificationContext = null;
        private BackupDynamicParameters backupContext = null;
        private BackupOrCloneDynamicParameters backupOrcloneContext = null;
        /// <summary>
        /// Holds the last object GetDynamicParameters assigned, which is the most specific match.
        /// For example, a SQL backup ends with the SMSQLBackupDynamicParameters instance here.
        /// </summary>
        object context = null;


        protected override void ProcessRecord()
        {
            try
            {
                // Validation runs first because it also makes sure context is populated before
                // CreatePolicy reads it.
                ValidateInput();
                CreatePolicy();
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog("Add Policy failed reason = " + ex.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED),
                                ErrorCategory.OpenError, this));
            }
        }

        /// <summary>
        /// Turns the SQL backup parameters into an SmSqlPolicy and appends it to
        /// policy.AppPolicies. It does nothing unless the SQL backup context exists, which happens
        /// only for SQL-plugin backup policies.
        /// </summary>
        private void AddSqlPolicy(SmPolicy policy)
        {
            if (this.backupSMSQLContext == null)
                return;

            if (!this.backupSMSQLContext.SqlBackupType.HasValue)
                throw new Exception("SqlBackupType unspecified");

            SmSqlPolicy sqlPolicy = new SmSqlPolicy();

            sqlPolicy.SmSqlBackupType = this.backupSMSQLContext.SqlBackupType;

            // ValidateInput has already filled in a default when none was given, so this is
            // normally true.
            if (this.backupSMSQLContext.DatabasesPerGroup.HasValue)
            {
                sqlPolicy.MaxDbConcurrentBackup = this.backupSMSQLContext.DatabasesPerGroup;
            }
            sqlPolicy.CopyOnlyBackup = this.backupSMSQLContext.CopyOnlyBackup;

            // An omitted switch means no verification after backup.
            sqlPolicy.VerificationAfterBackup = this.backupSMSQLContext.VerificationAfterBackup.HasValue
                ? this.backupSMSQLContext.VerificationAfterBackup.GetValueOrDefault().ToBool()
                : false;
            if (sqlPolicy.VerificationAfterBackup)
            {
                // ValidateInput has already rejected verification with an empty policy name, so
                // this branch runs whenever verification is on.
                if (!string.IsNullOrEmpty(this.backupSMSQLContext.VerificationPolicy))
                {
                    // A non-empty string from ValidatePolicy is taken to mean the named
                    // verification policy was not found.
                    var verificationCheck = PSHelper.ValidatePolicy(
                        new List<string> { this.backupSMSQLContext.VerificationPolicy },
                        SmPolicyType.Verification,
                        SmSqlBackupType.Auto);

                    if (!string.IsNullOrEmpty(verificationCheck))
                    {
                        throw new Exception(String.Format("The verificaiton policy {0} specified does not exist.", this.backupSMSQLContext.VerificationPolicy));
                    }

                    sqlPolicy.VerifyPolicy = new SmVerificationPolicy { Name = this.backupSMSQLContext.VerificationPolicy };
                }
            }

            // With a replica type other than Primary, both priorities must lie in 1..100 and min
            // must not exceed max. Omitted bounds become 1 and 100. For example, min 80 with max
            // 50 throws.
            if (this.backupSMSQLContext.AGBackupType.HasValue)
            {
                sqlPolicy.AGBackupType = this.backupSMSQLContext.AGBackupType.Value;
                if (this.backupSMSQLContext.AGBackupType.GetValueOrDefault() == SmSqlAGBackupType.UseSpecifiedBackupReplica)
                {
                    sqlPolicy.AGReplicaType = this.backupSMSQLContext.AGBackupReplicaType.HasValue ? this.backupSMSQLContext.AGBackupReplicaType : SmSqlAgReplicaType.Primary;

                    if (sqlPolicy.AGReplicaType.GetValueOrDefault() != SmSqlAgReplicaType.Primary ||
                        !sqlPolicy.AGReplicaType.HasValue)
                    {
                        if (this.backupSMSQLContext.AGBackupPriorityMinimum.HasValue)
                        {
                            if (this.backupSMSQLContext.AGBackupPriorityMinimum.Value < 1 ||
                                this.backupSMSQLContext.AGBackupPriorityMinimum.Value > 100)
                            {
                                throw new Exception(SnapMgrResourceAccessor.GetString(MessageConstants.INVALID_BACKUP_PRIORITY));
                            }
                            sqlPolicy.AGBackupPriorityMin = this.backupSMSQLContext.AGBackupPriorityMinimum;
                        }
                        else
                        {
                            sqlPolicy.AGBackupPriorityMin = 1;
                        }

                        if (this.backupSMSQLContext.AGBackupPriorityMaximum.HasValue)
                        {
                            if (this.backupSMSQLContext.AGBackupPriorityMaximum.Value < 1 ||
                                this.backupSMSQLContext.AGBackupPriorityMaximum.Value > 100)
                            {
                                throw new Exception(SnapMgrResourceAccessor.GetString(MessageConstants.INVALID_BACKUP_PRIORITY));
                            }
                            sqlPolicy.AGBackupPriorityMax = this.backupSMSQLContext.AGBackupPriorityMaximum;
                        }
                        else
                        {
                            sqlPolicy.AGBackupPriorityMax = 100;
                        }

                        if (sqlPolicy.AGBackupPriorityMin.GetValueOrDefault() > sqlPolicy.AGBackupPriorityMax.GetValueOrDefault())
                        {
                            throw new Exception("Invalid minimum and/or maximum backup priority settings.");
                        }
                    }
                }
            }
            else
            {
                // Without an AG backup type, only the replica type is carried over (defaulting to
                // Primary), and the priority bounds are not range-checked.
                if (this.backupSMSQLContext.AGBackupReplicaType.HasValue)
                {
                    sqlPolicy.AGReplicaType = this.backupSMSQLContext.AGBackupReplicaType;
                }
                else
                {
                    sqlPolicy.AGReplicaType = SmSqlAgReplicaType.Primary;
                }
            }

            // Unset priorities fall back to 1 and 100 on every path. Supplied values are copied
            // only inside the specified-replica branch above.
            if (!this.backupSMSQLContext.AGBackupPriorityMinimum.HasValue) { sqlPolicy.AGBackupPriorityMin = 1; }
            if (!this.backupSMSQLContext.AGBackupPriorityMaximum.HasValue) { sqlPolicy.AGBackupPriorityMax = 100; }

            // BoundParameters is checked so that -CreateLogFolderSnapshot:$false yields false.
            // When the parameter is not bound at all, the default is true.
            sqlPolicy.CreateLogFolderSnapshot = this.MyInvocation.BoundParameters.ContainsKey("CreateLogFolderSnapshot") ? this.backupSMSQLContext.CreateLogFolderSnapshot.ToBool() : true;


            // Day-based UTM needs a non-zero UtmDays and count-based needs a non-zero UtmCount.
            // Any other UTM type only records the type.
            if (this.backupSMSQLContext.UtmType.HasValue)
            {
                sqlPolicy.UtmType = this.backupSMSQLContext.UtmType;
                switch (this.backupSMSQLContext.UtmType.Value)
                {
                    case SmSqlUtmType.DayBase:
                        if (this.backupSMSQLContext.UtmDays == null || this.backupSMSQLContext.UtmDays == 0)
                            throw new Exception("Invalid value for UtmDays");
                        sqlPolicy.UtmDays = this.backupSMSQLContext.UtmDays;
                        break;
                    case SmSqlUtmType.CountBase:
                        if (this.backupSMSQLContext.UtmCount == null || this.backupSMSQLContext.UtmCount == 0)
                            throw new Exception("Invalid value for UtmCount");
                        sqlPolicy.UtmCounts = this.backupSMSQLContext.UtmCount;
                        break;
                }
            }

            // The two log-folder retention options exclude each other, and enabling retention
            // requires exactly one of them.
            if (this.backupSMSQLContext.DeleteLogFolderSnapshotInExcess != null && this.backupSMSQLContext.DeleteLogFolderSnapshotOlderThan != null)
            {
                throw new Exception(SnapMgrResourceAccessor.GetString(MessageConstants.INVALID_LOG_FOLDER_RETENTION_SETTING));
            }

            if (this.backupSMSQLContext.EnableLogFolderSnapshotRetention)
            {
                if (this.backupSMSQLContext.DeleteLogFolderSnapshotInExcess == null && this.backupSMSQLContext.DeleteLogFolderSnapshotOlderThan == null)
                {
                    throw new Exception(SnapMgrResourceAccessor.GetString(MessageConstants.INVALID_LOG_FOLDER_RETENTION_SETTING));
                }
            }

            // For example, DeleteLogFolderSnapshotOlderThan 7 gives days 7, counts 0 and DayBase.
            // The unused counter is always zeroed.
            if (this.backupSMSQLContext.DeleteLogFolderSnapshotOlderThan != null)
            {
                sqlPolicy.DeleteLogFolderSnapshot = true;
                sqlPolicy.LogFolderSnapshotDays = this.backupSMSQLContext.DeleteLogFolderSnapshotOlderThan;
                sqlPolicy.LogFolderSnapshotRetentionType = SmSqlLogFolderSnapshotRetentionType.DayBase;
            }
            else
            {
                sqlPolicy.LogFolderSnapshotDays = 0;
            }

            if (this.backupSMSQLContext.DeleteLogFolderSnapshotInExcess != null)
            {
                sqlPolicy.DeleteLogFolderSnapshot = true;
                sqlPolicy.LogFolderSnapshotCounts = this.backupSMSQLContext.DeleteLogFolderSnapshotInExcess;
                sqlPolicy.LogFolderSnapshotRetentionType = SmSqlLogFolderSnapshotRetentionType.CountBase;
            }
            else
            {
                sqlPolicy.LogFolderSnapshotCounts = 0;
            }

            // True only when the switch is present and set.
            sqlPolicy.VerifyLogBackup = this.backupSMSQLContext.VerifyLogBackup.IsPresent ? this.backupSMSQLContext.VerifyLogBackup.ToBool() : false;

            policy.AppPolicies.Add(sqlPolicy);
        }

        /// <summary>
        /// Builds the policy object that matches PolicyType from the dynamic parameters held in
        /// context, then sends it and writes the results. Each branch throws when context is not
        /// the parameter object it needs.
        /// </summary>
        private void CreatePolicy()
        {
            LogUtility.WriteLog("CreatePolicy Enter");

            SmCreatePolicyRequest pRequest = new SmCreatePolicyRequest();

            switch (this.PolicyType)
            {
                case SmPolicyType.Backup:
                    SmBackupPolicy bPolicy = new SmBackupPolicy();
                    BackupDynamicParameters dparams = this.context as BackupDynamicParameters;
                    if (dparams == null)
                        throw new Exception(SnapMgrResourceAccessor.GetString("MISSING_MANDATORY_PARAMS_VALUE"));

                    // Retention applies if either a day limit or a count limit was given; both may
                    // be set together.
                    bPolicy.ApplyRetention = (dparams.DeleteBackupOlderThan != null ||
                                                dparams.DeleteBackupInExcess != null) ? true : false;     				

                    if (dparams.DeleteBackupOlderThan != null)
                        bPolicy.RetentionDays = dparams.DeleteBackupOlderThan.Value;						

                    if (dparams.DeleteBackupInExcess != null)
                        bPolicy.RetentionCount = dparams.DeleteBackupInExcess.Value;
					

                    bPolicy.ApplySnapMirrorUpdate = dparams.UpdateSnapMirrorAfterbackup;
                    bPolicy.ApplySnapvaultUpdate = dparams.UpdateSnapVaultAfterbackup;

                    if (dparams.MirrorVaultUpdateRetryCount != null)                   
                        bPolicy.MirrorVaultUpdateRetryCount = dparams.MirrorVaultUpdateRetryCount;
					
                    // The SnapVault label is sent only when the vault update is enabled and a
                    // label was given.
                    if (dparams.UpdateSnapVaultAfterbackup && !String.IsNullOrEmpty(dparams.SnapVaultLabel))
                        bPolicy.SnapVaultLabel = dparams.SnapVaultLabel;

                    AddGenericPolicy(bPolicy);
                    // The SQL-specific settings are added only for SQL-plugin backups.
                    if (this.PluginPolicyType.SmCode == SmPluginCode.SMSQL)
                    {
                        this.AddSqlPolicy(bPolicy);
                    }
                    pRequest.Policy = bPolicy;
                    break;

                case SmPolicyType.Clone:
                    SmClonePolicy cPolicy = new SmClonePolicy();
                    SMSQLCloneDynamicParameters dcparams = this.context as SMSQLCloneDynamicParameters;
                    if (dcparams == null)
                        throw new Exception(SnapMgrResourceAccessor.GetString("MISSING_MANDATORY_PARAMS_VALUE"));

                    cPolicy.DeleteCloneOnScheduleExpiry = dcparams.DeleteCloneOnScheduleExpiry;

                    // Verify if the backup policy to be associated exists.
                    if (String.IsNullOrEmpty(dcparams.BackupPolicyName))
                        throw new Exception(SnapMgrResourceAccessor.GetString(MessageConstants.IDS_CMDLET_CLONE_POLICY_SPECIFY_BACKUPPOLICY));

                    // The clone policy must point at an existing backup policy; a non-empty
                    // validation message means it does not exist.
                    string validationMessage =
                        PSHelper.ValidatePolicy(new List<string>() { dcparams.BackupPolicyName }, SmPolicyType.Backup, SmSqlBackupType.Auto);

                    if (!String.IsNullOrEmpty(validationMessage))
                        throw new Exception(SnapMgrResourceAccessor.GetString("POLICY_DOES_NOT_EXISTS"));

                    cPolicy.BackupPolicyName = dcparams.BackupPolicyName;
                    cPolicy.CloneFromType = dcparams.CloneType;
                    AddGenericPolicy(cPolicy);
                    pRequest.Policy = cPolicy;
                    break;

                case SmPolicyType.Verification:
                    SmVerificationPolicy vPolicy = new SmVerificationPolicy();
                    SMSQLVerificationDynamicParameters dvparams = this.context as SMSQLVerificationDynamicParameters;
                    if (dvparams == null)
                        throw new Exception(SnapMgrResourceAccessor.GetString("MISSING_MANDATORY_PARAMS_VALUE"));

                    // The single VerifyOnSecondary value sets both the SnapMirror and the
                    // SnapVault destination flags.
                    vPolicy.VerifyOnSnapMirror_Destination = dvparams.VerifyOnSecondary.GetValueOrDefault();
                    vPolicy.VerifyOnSnapVault_Destination = dvparams.VerifyOnSecondary.GetValueOrDefault();
                    // One backup is verified by default. Of the DBCC options, NoInfoMsg and
                    // PhysicalOnly default to true and the rest to false.
                    vPolicy.NumBackups = dvparams.NumOfBackups.HasValue ? dvparams.NumOfBackups.GetValueOrDefault() : 1;
                    vPolicy.DBCC_AllErrMsg = dvparams.DBCC_ALL_ERRORMSGS.GetValueOrDefault();
                    vPolicy.DBCC_NoIndex = dvparams.DBCC_NOINDEX.GetValueOrDefault();
                    vPolicy.DBCC_NoInfoMsg = dvparams.DBCC_NO_INFOMSGS.GetValueOrDefault(true);
                    vPolicy.DBCC_PhyOnly = dvparams.DBCC_PHYSICALONLY.GetValueOrDefault(true);
                    vPolicy.DBCC_TabLock = dvparams.DBCC_TABLOCK.GetValueOrDefault();

                    AddGenericPolicy(vPolicy);
                    pRequest.Policy = vPolicy;
                    break;
            }

            // The plugin code is set on the request outside the switch, so it is included for
            // every policy type.
            pRequest.PluginCode = this.PluginPolicyType.SmCode;

            pRequest.UserOperationContext.User.Token = PSCmdLetBase.Token;

            SmCreatePolicyResponse policyResponse = ProxyFactory.PolicyProxyManager.CreatePolicy(pRequest);

            // A non-empty result message is treated as failure and reported as a terminating
            // error.
            if (policyResponse != null && (!String.IsNullOrEmpty(policyResponse.Result._message)))
                ThrowTerminatingError(new ErrorRecord(new Exception(policyResponse.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));

            WriteObject(policyResponse.Policy);

            // The schedule is written as a separate object, but only when it is a real schedule;
            // its password is blanked before it reaches the pipeline.
            if (policyResponse.Policy.Schedule != null && policyResponse.Policy.Schedule.SchedulerType != SmSchedulerType.None)
            {
                policyResponse.Policy.Schedule.Password = String.Empty;
                WriteObject(policyResponse.Policy.Schedule);
            }

            // Reads the app policies from the request sent, not from the response. Each entry is
            // written after an `as SmSqlPolicy` cast, followed by its verification policy when one
            // is set.
            if (pRequest.Policy.AppPolicies != null)
            {
                foreach (SmAppPolicy appPolicy in pRequest.Policy.AppPolicies)
                {
                    SmSqlPolicy sqlPolicy = appPolicy as SmSqlPolicy;
                    WriteObject(sqlPolicy);
                    if (sqlPolicy != null && sqlPolicy.VerifyPolicy != null)
                        WriteObject(sqlPolicy.VerifyPolicy);
                }
            }

            LogUtility.WriteLog("CreatePolicy Exit");
        }

        /// <summary>
        /// Copies the fields shared by every policy type from context: name, description, pre/post
        /// scripts, timeout, plugin code and, when requested, a schedule. It returns the same
        /// instance it was given.
        /// </summary>
        private SmPolicy AddGenericPolicy(SmPolicy policy)
        {
            SmSchedule schedule = null;
            BackupOrCloneDynamicParameters dparams = this.context as BackupOrCloneDynamicParameters;

            policy.Name = PolicyName;
            policy.Description = Description;
            policy.PreScriptPath = dparams.PreScriptCommand;
            policy.PreScriptArguments = dparams.PreScriptArguments;
            policy.PostScriptPath = dparams.PostScriptCommand;
            policy.PostScriptArguments = dparams.PostScriptArguments;

            // A timeout of zero or less is replaced with 60000.
            if (dparams.ScriptTimeOut > 0)
            {
                policy.ScriptTimeOut = dparams.ScriptTimeOut;
            }
            else
            {
                policy.ScriptTimeOut = 60000;
            }
            policy.PluginPolicyType = this.PluginPolicyType.SmCode;

            // A schedule object is built only when a schedule type other than None was chosen.
            if (dparams.ScheduleType != SmSchedulerType.None)
            {
                schedule = new SmSchedule();
                schedule.SchedulerType = dparams.ScheduleType;
                // The scheduler authentication mode adjusts the flags. Server clears both
                // LocalScheduler and AppType, Windows sets AppType, and any other non-default
                // value clears LocalScheduler. The default value leaves the SmSchedule defaults
                // untouched.
                if (dparams.SchedulerType != default(SmAuthMode))
                {
                    switch (dparams.SchedulerType)
                    {
                        case SmAuthMode.Server:
                            schedule.LocalScheduler = false;
                            schedule.AppType = false;
                            break;
                        case SmAuthMode.Windows:
                            schedule.AppType = true;
                            break;
                        default:
                            schedule.LocalScheduler = false;
                            break;
                    }
                }

                // AddTriggers receives the schedule by ref and adds the triggers for the given
                // intervals, days, months and hourly repeat.
                PolicyInfo.AddTriggers(dparams.DaysInterval, dparams.DaysOfTheWeek, dparams.DaysoftheMonth,
                                dparams.MonthofTheYear, dparams.RepeatTask_Every_Hour, ref schedule);
                policy.Schedule = schedule;

                // Start and end times are copied only when supplied.
                if (dparams.EndTime != null)
                {
                    policy.Schedule.EndTime = dparams.EndTime;
                }

                if (dparams.StartTime.HasValue)
                    policy.Schedule.StartTime = dparams.StartTime;
            }

            return policy;
        }

        /// <summary>
        /// Checks the bound dynamic parameters and fills in defaults before CreatePolicy runs. It
        /// throws on the first rule that fails.
        /// </summary>
        private void ValidateInput()
        {
            if (context == null)
                GetDynamicParameters();

            // When given, AllowSavedStateBackup must read "true" or "false" ignoring case. For
            // example, "TRUE" passes and "yes" throws.
            if (backupContext != null &&
                !String.IsNullOrEmpty(backupContext.AllowSavedStateBackup) &&
                backupContext.AllowSavedStateBackup.ToLower() != "true" &&
                backupContext.AllowSavedStateBackup.ToLower() != "false")
            {
                LogUtility.WriteLog(SnapMgrResourceAccessor.GetString(MessageConstants.IDS_CMDLET_INVALIDINPUT) + PSHelper.GetPropertyName(() => backupContext.AllowSavedStateBackup));
                throw new Exception(SnapMgrResourceAccessor.GetString(MessageConstants.IDS_CMDLET_INVALIDINPUT) + PSHelper.GetPropertyName(() => backupContext.AllowSavedStateBackup));
            }

            if (backupSMSQLContext != null)
            {
                // A missing DatabasesPerGroup is given the shared default here, so AddSqlPolicy
                // always finds a value.
                if (!backupSMSQLContext.DatabasesPerGroup.HasValue)
                {
                    backupSMSQLContext.DatabasesPerGroup = SnapMgrContracts.ApplicationTypeConstants.DEFAULT_DATABASES_PER_GROUP;
                }
            }

            // Turning on verification after backup requires naming the verification policy to use.
            if ((backupSMSQLContext != null &&
                    backupSMSQLContext.VerificationAfterBackup != null))
            {
                if ((backupSMSQLContext.VerificationAfterBackup.Value) && String.IsNullOrEmpty(backupSMSQLContext.VerificationPolicy))
                {
                    LogUtility.WriteLog(String.Format("Please specify a verification policy since Verification after backup option is enabled."));
                    throw new Exception("Please specify a verification policy since Verification after backup option is enabled. " + PSHelper.GetPropertyName(() => backupSMSQLContext.VerificationPolicy));
                }
            }

            // The core plugin code is rejected; a policy must target an application plugin.
            if (this.PluginPolicyType.SmCode == SmPluginCode.SMCore)
            {
                throw new Exception("Please specify a valid plugin code for plugin policy type.");
            }

            // The schedule settings and the policy name are handed to
            // PSHelper.ValidatePolicyInputs, with DaysInterval converted to int.
            if ((BackupOrCloneDynamicParameters)context != null)
            {
                PSHelper.ValidatePolicyInputs((SmSchedulerType)((BackupOrCloneDynamicParameters)context).ScheduleType,
                                                     ((BackupOrCloneDynamicParameters)context).StartTime, (int)((BackupOrCloneDynamicParameters)context).DaysInterval,
                                                     ((BackupOrCloneDynamicParameters)context).DaysOfTheWeek, ((BackupOrCloneDynamicParameters)context).DaysoftheMonth,
                                                     ((BackupOrCloneDynamicParameters)context).MonthofTheYear, PolicyName, false, ((BackupOrCloneDynamicParameters)context).SchedulerType);
            }
        }

        /// <summary>
        /// PowerShell calls this to learn which extra parameters to bind. The checks run in order
        /// and later matches overwrite context. For example, Backup with MSFT_SQL assigns
        /// BackupOrClone, then Backup, then SMSQLBackup. Each call creates new objects. It returns
        /// null when nothing matches, as for a verification policy with a non-SQL plugin.
        /// </summary>
        public object GetDynamicParameters()
        {
            if (this.PolicyType == SmPolicyType.Backup || this.PolicyType == SmPolicyType.Clone)
            {
                backupOrcloneContext = new BackupOrCloneDynamicParameters() as BackupOrCloneDynamicParameters;
                context = backupOrcloneContext;
            }
            if (PolicyType == SmPolicyType.Backup)
            {
                backupContext = new BackupDynamicParameters() as BackupDynamicParameters;
                context = backupContext;
            }

            // Each of the three checks below applies only to the SQL plugin and picks the
            // parameter object for one policy type.
            if (PluginPolicyType != null && this.PluginPolicyType.SmCode.Equals(SmPluginCode.SMSQL) && PolicyType.Equals(SmPolicyType.Backup))
            {
                backupSMSQLContext = new SMSQLBackupDynamicParameters() as SMSQLBackupDynamicParameters;
                context = backupSMSQLContext;
            }

            if (PluginPolicyType != null && this.PluginPolicyType.SmCode.Equals(SmPluginCode.SMSQL) && PolicyType.Equals(SmPolicyType.Clone))
            {
                cloneContext = new SMSQLCloneDynamicParameters() as SMSQLCloneDynamicParameters;
                context = cloneContext;
            }

            if (PluginPolicyType != null && this.PluginPolicyType.SmCode.Equals(SmPluginCode.SMSQL) && PolicyType.Equals(SmPolicyType.Verification))
            {
                verificationContext = new SMSQLVerificationDynamicParameters() as SMSQLVerificationDynamicParameters;
                context = verificationContext;
            }
            return context;
        }
    }
}

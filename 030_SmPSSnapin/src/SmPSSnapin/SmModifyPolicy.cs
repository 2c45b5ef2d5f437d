/*
 * Implements the Set-SmPolicy cmdlet, which changes an existing backup, clone or verification
 * policy through the policy proxy and writes the result to the pipeline. PowerShell first calls
 * GetDynamicParameters, which uses PolicyType and PluginPolicyType to choose a parameter set and
 * stores it in the shared context field. ProcessRecord then runs ValidateInput and ModifyPolicy in
 * that order. ModifyPolicy builds a policy of the matching type from context, fills the shared
 * fields and schedule through AddGenericPolicy, and for SQL backups adds SQL settings through
 * AddSqlPolicy. Any exception is logged and reported as one terminating error.
 */
using System;
using System.Linq;
using System.Management.Automation;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrCoreResource;
using SnapManager.PSModule;
using SnapManager.Client.PSModule;
using System.Collections.Generic;
using SnapManager.SMSProxy;

namespace SmPSSnapin
{
    /// <summary>
    /// <para type="description">The Set-SmPolicy command modifies an existing policy with the specified modifiable values.Please check the cmdlet help for Add-SmPolicy for all the parameters that are modifiable.Except the parameters PolicyName and PolicyType all other parameters are modifiable</para>
    /// <code>PS Cmd:> Set-SmPolicy -PolicyName "SQLBackup" -Description "Created for SQL Server 2008" -PluginPolicyType MSFT_SQL -PluginSQLPolicyType VSS -SqlBackupType COPY_BACKUP -UpdateSnapMirrorAfterBackup -RetentionDays 6</code>
    /// <para>Modifies given generic properties and SQL appslication policy specific properties</para>
    /// <para type="link" uri="(Add-SmBackupPolicy)">Add-SmBackupPolicy</para>
    /// <para type="link" uri="(Add-SmClonePolicy)">Add-SmClonePolicy</para>
    /// <para type="link" uri="(Add-SmPolicy)">Add-SmPolicy</para>
    /// <para type="link" uri="(Set-SmBackupPolicy)">Set-SmBackupPolicy</para>
    /// <para type="link" uri="(Set-SmClonePolicy)">Set-SmClonePolicy</para>
    /// <para type="link" uri="(Set-SmVerificationPolicy)">Set-SmVerificationPolicy</para>
    /// <para type="link" uri="(Get-SmPolicy)">Get-SmPolicy</para>
    /// <para type="link" uri="(Remove-SmPolicy)">Remove-SmPolicy</para>
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "SmPolicy", SupportsShouldProcess = true)]
    public class SmModifyPolicy : PSCmdLetBase, IDynamicParameters
    {
        Dictionary<string, SchedulerCredententials> credentialinfo = new Dictionary<string, SchedulerCredententials>();
        #region "Parameters"
        /// <summary>
        /// <para type="description"> Name of the policy.</para>
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Policy Name ")]
        public string PolicyName
        {
            get;
            set;
        }

        /// <summary>
        /// <para type="description">Type of policy. For example backup, verification or clone.</para>
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "policyType ")]
        public SmPolicyType PolicyType
        {
            get;
            set;
        }

        /// <summary>
        /// <para type="description"> Type of an application policy.</para>
        /// </summary>
        [ValidateSet("MSFT_SQL", "VSC", "SCW")]
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "Type of an application policy.")]
        public PluginCode PluginPolicyType
        {
            get;
            set;
        }

        /// <summary>
        /// <para type="description"> Description about the policy </para>
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Description about the policy")]
        public string Description
        {
            get;
            set;
        }

        #endregion Parameters

        #region Methods
        /// <summary>
        /// Runs once per pipeline record and turns any failure from validation or the service call
        /// into a single terminating error.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                // ValidateInput must run first: it builds context if it is still null and fills
                // the DatabasesPerGroup default that AddSqlPolicy later copies.
                ValidateInput();
                ModifyPolicy();
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog(eLogLevel.Error, "Modify Policy failed reason = " + ex.Message);
                // Only the message of the caught exception is kept. It is reported with the
                // OPERATION_FAILED resource text, category OpenError and this cmdlet as target.
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }
        }

        /// <summary>
        /// Method to add sql policy.
        /// </summary>
        private void AddSqlPolicy(SmPolicy policy)
        {
            // Without an SQL backup parameter set, no SQL entry is added and the policy is sent
            // with only its generic settings.
            if (backupSMSQLContext == null)
                return;

            SmSqlPolicy smSqlPolicy = new SmSqlPolicy();

            var context = backupSMSQLContext;
            // Nullable inputs are copied only when the user gave them, so omitted values stay at
            // whatever SmSqlPolicy starts with.
            if (context.SqlBackupType != null)
            {
                smSqlPolicy.SmSqlBackupType = context.SqlBackupType;
            }
            if (context.DatabasesPerGroup != null)
            {
                smSqlPolicy.MaxDbConcurrentBackup = context.DatabasesPerGroup;
            }
            // CopyOnlyBackup is copied unconditionally, so leaving the switch out sends false.
            smSqlPolicy.CopyOnlyBackup = context.CopyOnlyBackup;
            if (backupSMSQLContext.VerificationAfterBackup != null)
            {
                smSqlPolicy.VerificationAfterBackup = backupSMSQLContext.VerificationAfterBackup.Value;
                // The verification policy is looked up only when verification is turned on and a
                // name is given. ValidatePolicy signals success with an empty string and failure
                // with a non-empty one.
                if (smSqlPolicy.VerificationAfterBackup && !string.IsNullOrEmpty(backupSMSQLContext.VerificationPolicy))
                {
                    // The name is checked against verification policies, with CopyOnly as the
                    // backup type and no scheduled cmdlet.
                    var ret = PSHelper.ValidatePolicy(new List<string>() { backupSMSQLContext.VerificationPolicy },
                        SmPolicyType.Verification, SmSqlBackupType.CopyOnly, (IScheduledCmdLet)null);
                    if (!string.IsNullOrEmpty(ret))
                    {
                        throw new Exception(string.Format("The verification policy {0} specified does not exist.",
                            backupSMSQLContext.VerificationPolicy));
                    }

                    smSqlPolicy.VerifyPolicy = new SmVerificationPolicy
                    {
                        Name = backupSMSQLContext.VerificationPolicy
                    };
                }
            }

            if (backupSMSQLContext.AGBackupType != null)
            {
                smSqlPolicy.AGBackupType = backupSMSQLContext.AGBackupType.Value;

                // Replica and priority settings apply only to the UseSpecifiedBackupReplica mode.
                // For any other AG backup type, only the type itself is stored.
                if (backupSMSQLContext.AGBackupType == SmSqlAGBackupType.UseSpecifiedBackupReplica)
                {
                    if (backupSMSQLContext.AGBackupReplicaType != null)
                    {
                        smSqlPolicy.AGReplicaType = backupSMSQLContext.AGBackupReplicaType;
                    }
                    else
                    {
                        // An AG backup type given without a replica type falls back to
                        // AUTO_REPLICA, which also skips the priority checks below.
                        smSqlPolicy.AGReplicaType = SmSqlAgReplicaType.AUTO_REPLICA;
                    }

                    // Priority bounds apply only to a replica type chosen explicitly.
                    if (smSqlPolicy.AGReplicaType != SmSqlAgReplicaType.AUTO_REPLICA)
                    {
                        if (backupSMSQLContext.AGBackupPriorityMaximum != null)
                        {
                            // Priorities must lie in 1..100 inclusive. For example, 0 and 101 are
                            // rejected with INVALID_BACKUP_PRIORITY, while 1 and 100 pass.
                            if (backupSMSQLContext.AGBackupPriorityMaximum < 1 ||
                                backupSMSQLContext.AGBackupPriorityMaximum > 100)
                            {
                                throw new Exception(SnapMgrResourceAccessor.GetString(MessageConstants.INVALID_BACKUP_PRIORITY));
                            }

                            smSqlPolicy.AGBackupPriorityMax = backupSMSQLContext.AGBackupPriorityMaximum;
                        }

                        if (backupSMSQLContext.AGBackupPriorityMinimum != null)
                        {
                            if (backupSMSQLContext.AGBackupPriorityMinimum < 1 ||
                                backupSMSQLContext.AGBackupPriorityMinimum > 100)
                            {
                                throw new Exception(SnapMgrResourceAccessor.GetString(MessageConstants.INVALID_BACKUP_PRIORITY));
                            }

                            smSqlPolicy.AGBackupPriorityMin = backupSMSQLContext.AGBackupPriorityMinimum;
                        }

                        // Compares the values now on smSqlPolicy, so a bound that was not given
                        // takes part with the policy's starting value. For example, a minimum of
                        // 80 and a maximum of 50 throw.
                        if (smSqlPolicy.AGBackupPriorityMin > smSqlPolicy.AGBackupPriorityMax)
                        {
                            throw new Exception("Invalid minimum and/or maximum backup priority settings.");
                        }
                    }
                }
            }
            else if (backupSMSQLContext.AGBackupReplicaType != null)
            {
                // Without an AG backup type, a given replica type is still stored, but no
                // priorities are read.
                smSqlPolicy.AGReplicaType = backupSMSQLContext.AGBackupReplicaType;
            }

            // The retention type decides which count is required. DayBase needs a nonzero UtmDays
            // and CountBase needs a nonzero UtmCount. Any other type stores only the type.
            if (backupSMSQLContext.UtmType != null)
            {
                smSqlPolicy.UtmType = backupSMSQLContext.UtmType;
                if (backupSMSQLContext.UtmType.Value == SmSqlUtmType.DayBase)
                {
                    if (backupSMSQLContext.UtmDays == null || backupSMSQLContext.UtmDays == 0)
                    {
                        throw new Exception("Invalid value for UtmDays");
                    }

                    smSqlPolicy.UtmDays = backupSMSQLContext.UtmDays;
                }
                else if (backupSMSQLContext.UtmType.Value == SmSqlUtmType.CountBase)
                {
                    if (backupSMSQLContext.UtmCount == null || backupSMSQLContext.UtmCount == 0)
                    {
                        throw new Exception("Invalid value for UtmCount");
                    }

                    smSqlPolicy.UtmCounts = backupSMSQLContext.UtmCount;
                }
            }

            // These switches are copied only when present on the command line, so an omitted
            // switch leaves the policy default.
            if (context.CreateLogFolderSnapshot.IsPresent)
                smSqlPolicy.CreateLogFolderSnapshot = context.CreateLogFolderSnapshot;

            if (context.EnableLogFolderSnapshotRetention.IsPresent)
                smSqlPolicy.DeleteLogFolderSnapshot = context.EnableLogFolderSnapshotRetention;

            // The two log folder retention modes exclude each other: giving both is an error.
            // Turning on retention without either mode is the same error.
            if (context.DeleteLogFolderSnapshotInExcess != null &&
                context.DeleteLogFolderSnapshotOlderThan != null)
            {
                throw new Exception(SnapMgrResourceAccessor.GetString(MessageConstants.INVALID_LOG_FOLDER_RETENTION_SETTING));
            }
            else if (backupSMSQLContext.EnableLogFolderSnapshotRetention &&
                ((backupSMSQLContext.DeleteLogFolderSnapshotInExcess == null) &&
                (backupSMSQLContext.DeleteLogFolderSnapshotOlderThan == null)))
            {
                throw new Exception(SnapMgrResourceAccessor.GetString(MessageConstants.INVALID_LOG_FOLDER_RETENTION_SETTING));
            }

            // Either retention mode turns log folder snapshot deletion on, even without the
            // switch. For example, DeleteLogFolderSnapshotOlderThan 7 gives DayBase retention of 7
            // days.
            if (context.DeleteLogFolderSnapshotOlderThan != null)
            {
                smSqlPolicy.DeleteLogFolderSnapshot = true;
                smSqlPolicy.LogFolderSnapshotDays = context.DeleteLogFolderSnapshotOlderThan;
                smSqlPolicy.LogFolderSnapshotRetentionType = SmSqlLogFolderSnapshotRetentionType.DayBase;
            }

            if (context.DeleteLogFolderSnapshotInExcess != null)
            {
                smSqlPolicy.DeleteLogFolderSnapshot = true;
                smSqlPolicy.LogFolderSnapshotCounts = context.DeleteLogFolderSnapshotInExcess;
                smSqlPolicy.LogFolderSnapshotRetentionType = SmSqlLogFolderSnapshotRetentionType.CountBase;
            }

            if (context.VerifyLogBackup.IsPresent)
                smSqlPolicy.VerifyLogBackup = context.VerifyLogBackup;

            // The SQL settings travel inside the generic policy's AppPolicies list, which
            // ModifyPolicy later echoes to the pipeline.
            policy.AppPolicies.Add(smSqlPolicy);
        }

        /// <summary>
        /// Method to modify policy.
        /// </summary>
        private void ModifyPolicy()
        {
            // Builds one modify request from the active parameter set, sends it, and writes the
            // updated policy, its schedule and each app policy to the pipeline.
            LogUtility.WriteLog("ModifyPolicy Enter");
            SmModifyPolicyRequest smModifyPolicyRequest = new SmModifyPolicyRequest();
            // Adds a boolean entry named ClientPowerShell to the request context, stored as the
            // string "True".
            smModifyPolicyRequest.Context["ClientPowerShell", Types._bool] = true.ToString();

            // Each case declares its own local context variable, which hides the field of the same
            // name within that case.
            switch (PolicyType)
            {
                case SmPolicyType.Backup:
                    //Set applicable/modifiable prop for backup policy.
                    SmBackupPolicy smBackupPolicy = new SmBackupPolicy();
                    //Get parameters from context
                    BackupDynamicParameters backupContext = context as BackupDynamicParameters;
                    // The cast gives null when the bound parameter set is not a backup set, and
                    // the request then fails with MISSING_MANDATORY_PARAMS_VALUE.
                    if (backupContext == null)
                    {
                        throw new Exception(SnapMgrCoreResource.SnapMgrResourceAccessor.GetString("MISSING_MANDATORY_PARAMS_VALUE"));
                    }
                    // Retention applies when either limit is given. For example,
                    // DeleteBackupInExcess 5 gives ApplyRetention true and RetentionCount 5, and
                    // RetentionDays stays unset.
                    smBackupPolicy.ApplyRetention = ((backupContext.DeleteBackupOlderThan != null) || (backupContext.DeleteBackupInExcess != null));
                    if (backupContext.DeleteBackupOlderThan != null)
                    {
                        smBackupPolicy.RetentionDays = (backupContext.DeleteBackupOlderThan.Value);
                    }
                    if (backupContext.DeleteBackupInExcess != null)
                    {
                        smBackupPolicy.RetentionCount = (backupContext.DeleteBackupInExcess.Value);
                    }
                    // The mirror and vault switches are copied only when true, so false leaves the
                    // policy's starting value.
                    if (backupContext.UpdateSnapMirrorAfterbackup)
                    {
                        smBackupPolicy.ApplySnapMirrorUpdate = backupContext.UpdateSnapMirrorAfterbackup;
                    }
                    if (backupContext.UpdateSnapVaultAfterbackup)
                    {
                        smBackupPolicy.ApplySnapvaultUpdate = backupContext.UpdateSnapVaultAfterbackup;
                    }
                    if (backupContext.MirrorVaultUpdateRetryCount != null)
                    {
                        smBackupPolicy.MirrorVaultUpdateRetryCount = backupContext.MirrorVaultUpdateRetryCount;
                    }
                    // A SnapVault label is kept only together with a SnapVault update.
                    if (backupContext.UpdateSnapVaultAfterbackup && 
                        !string.IsNullOrEmpty(backupContext.SnapVaultLabel))
                    {
                        smBackupPolicy.SnapVaultLabel = backupContext.SnapVaultLabel;
                    }
                    // Generic settings go on first. SQL settings are appended only for the SQL
                    // plugin.
                    AddGenericPolicy(smBackupPolicy);
                    if (PluginPolicyType.SmCode == SmPluginCode.SMSQL)
                        AddSqlPolicy(smBackupPolicy);
                    smModifyPolicyRequest.Policy = smBackupPolicy;
                    break;
                case SmPolicyType.Clone:
                    //Set applicable/modifiable prop for clone policy.
                    SmClonePolicy smClonePolicy = new SmClonePolicy();

                    //Get parameters from context
                    SMSQLCloneDynamicParameters cloneContext = context as SMSQLCloneDynamicParameters;
                    // The cast gives null when the bound set is not the SQL clone set, which
                    // produces the same missing-parameters error.
                    if (cloneContext == null)
                    {
                        throw new Exception(SnapMgrCoreResource.SnapMgrResourceAccessor.GetString("MISSING_MANDATORY_PARAMS_VALUE"));
                    }

                    smClonePolicy.DeleteCloneOnScheduleExpiry = cloneContext.DeleteCloneOnScheduleExpiry;
                    // A backup policy name is stored only if ValidatePolicy finds it among backup
                    // policies. An empty name leaves it unset.
                    if (!string.IsNullOrEmpty(cloneContext.BackupPolicyName))
                    {
                        string ret = PSHelper.ValidatePolicy(new List<string>() { cloneContext.BackupPolicyName },
                            SmPolicyType.Backup, SmSqlBackupType.CopyOnly, (IScheduledCmdLet)null);
                        if (!string.IsNullOrEmpty(ret))
                            throw new Exception(SnapMgrCoreResource.SnapMgrResourceAccessor.GetString("POLICY_DOES_NOT_EXISTS"));
                        smClonePolicy.BackupPolicyName = cloneContext.BackupPolicyName;
                    }
                    // CloneType and DeleteCloneOnScheduleExpiry are copied whether or not they
                    // were given.
                    smClonePolicy.CloneFromType = cloneContext.CloneType;
                    AddGenericPolicy(smClonePolicy);
                    smModifyPolicyRequest.Policy = smClonePolicy;
                    break;
                case SmPolicyType.Verification:
                    //Set applicable/modifiable prop for verification policy.
                    SmVerificationPolicy smVerificationPolicy = new SmVerificationPolicy();

                    //Get parameters from context
                    SMSQLVerificationDynamicParameters verificationContext = context as SMSQLVerificationDynamicParameters;
                    // GetDynamicParameters creates a verification set only for the SQL plugin. For
                    // any other plugin, context stays null here and this error is thrown.
                    if (verificationContext == null)
                    {
                        throw new Exception(SnapMgrCoreResource.SnapMgrResourceAccessor.GetString("MISSING_MANDATORY_PARAMS_VALUE"));
                    }

                    // Each nullable option, including the DBCC flags below, is copied only when
                    // the user supplied it.
                    if (verificationContext.VerifyOnSecondary != null)
                    {
                        smVerificationPolicy.VerifyOnSnapMirror_Destination = verificationContext.VerifyOnSecondary.Value;
                    }
                    if (verificationContext.NumOfBackups != null)
                    {
                        smVerificationPolicy.NumBackups = verificationContext.NumOfBackups.Value;
                    }
                    if (verificationContext.DBCC_ALL_ERRORMSGS != null)
                    {
                        smVerificationPolicy.DBCC_AllErrMsg = verificationContext.DBCC_ALL_ERRORMSGS.Value;
                    }
                    if (verificationContext.DBCC_NOINDEX != null)
                    {
                        smVerificationPolicy.DBCC_NoIndex = verificationContext.DBCC_NOINDEX.Value;
                    }
                    if (verificationContext.DBCC_NO_INFOMSGS != null)
                    {
                        smVerificationPolicy.DBCC_NoInfoMsg = verificationContext.DBCC_NO_INFOMSGS.Value;
                    }
                    if (verificationContext.DBCC_PHYSICALONLY != null)
                    {
                        smVerificationPolicy.DBCC_PhyOnly = verificationContext.DBCC_PHYSICALONLY.Value;
                    }
                    if (verificationContext.DBCC_TABLOCK != null)
                    {
                        smVerificationPolicy.DBCC_TabLock = verificationContext.DBCC_TABLOCK.Value;
                    }

                    // The SQL verification parameter set derives from the backup-or-clone set, so
                    // AddGenericPolicy applies its scripts and schedule as well.
                    AddGenericPolicy(smVerificationPolicy);
                    smModifyPolicyRequest.Policy = smVerificationPolicy;
                    break;
                default:
                    break;
            }

            // Plugin code, user token and ModifySchedulerType are set for every policy type after
            // the switch.
            smModifyPolicyRequest.PluginCode = PluginPolicyType.SmCode;
            smModifyPolicyRequest.UserOperationContext.User.Token = PSCmdLetBase.Token;
            smModifyPolicyRequest.ModifySchedulerType = true;
            SmModifyPolicyResponse response = ProxyFactory.PolicyProxyManager.ModifyPolicy(smModifyPolicyRequest);
            // A non-empty result message from the service means the modify failed and is raised as
            // a terminating error.
            if (response != null && (!string.IsNullOrEmpty(response.Result._message)))
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }
            // The output order is the policy, then its schedule, then each app policy followed by
            // its verification policy.
            WriteObject(response.Policy);
            // Checks the schedule on the request, which AddGenericPolicy sets, but clears and
            // writes the schedule on the response.
            if (smModifyPolicyRequest.Policy.Schedule != null)
            {
                // The password is blanked before the schedule object is written to the pipeline.
                response.Policy.Schedule.Password = string.Empty;
                WriteObject(response.Policy.Schedule);
            }
            // Walks the request's app policies, not the response's, so the output shows the SQL
            // settings that were sent.
            foreach (var appPolicy in smModifyPolicyRequest.Policy.AppPolicies)
            {
                SmSqlPolicy appPol = appPolicy as SmSqlPolicy;
                WriteObject(appPol);
                if (appPol != null && appPol.VerifyPolicy != null)
                {
                    WriteObject(appPol.VerifyPolicy);
                }
            }
        }

        /// <summary>
        /// Copies the name, the non-empty description and script settings, and a freshly built
        /// schedule from the active parameter set onto policy. It returns the same object.
        /// </summary>
        private SmPolicy AddGenericPolicy(SmPolicy policy)
        {
            SmSchedule smschedule = null;

            // This local hides the field. It reads the active set as a
            // BackupOrCloneDynamicParameters, whose script and schedule members are shared by the
            // derived sets.
            BackupOrCloneDynamicParameters context = this.context as BackupOrCloneDynamicParameters;

            policy.Name = PolicyName;

            // Empty strings and zero values below are treated as not given, so those properties
            // stay unset on the new policy.
            if (!string.IsNullOrEmpty(Description))
            {
                policy.Description = Description;
            }

            if (!string.IsNullOrEmpty(context.PreScriptCommand))
            {
                policy.PreScriptPath = context.PreScriptCommand;
            }

            if (!string.IsNullOrEmpty(context.PreScriptArguments))
            {
                policy.PreScriptArguments = context.PreScriptArguments;
            }

            if (!string.IsNullOrEmpty(context.PostScriptCommand))
            {
                policy.PostScriptPath = context.PostScriptCommand;
            }

            if (!string.IsNullOrEmpty(context.PostScriptArguments))
            {
                policy.PostScriptArguments = context.PostScriptArguments;
            }

            if (context.ScriptTimeOut != 0)
            {
                policy.ScriptTimeOut = context.ScriptTimeOut;
            }

            // A schedule object is always attached, even when no schedule value was supplied.
            smschedule = new SmSchedule();

            if (context.ScheduleType != SmSchedulerType.None)
            {
                smschedule.SchedulerType = context.ScheduleType;
            }

            // DateTime.MinValue counts as not given for both start and end time.
            if (context.StartTime != null && context.StartTime.Value != DateTime.MinValue)
            {
                smschedule.StartTime = context.StartTime;
            }

            if (context.DaysInterval != 0)
            {
                smschedule.DaysInterval = context.DaysInterval;
            }

            if (!string.IsNullOrEmpty(context.DaysOfTheWeek))
            {
                smschedule.DaysOfTheWeek = context.DaysOfTheWeek;
            }

            if (!string.IsNullOrEmpty(context.DaysoftheMonth))
            {
                smschedule.DaysoftheMonth = context.DaysoftheMonth;
            }

            if (!string.IsNullOrEmpty(context.MonthofTheYear))
            {
                smschedule.MonthsofTheYear = context.MonthofTheYear;
            }

            if (context.RepeatTask_Every_Hour != 0)
            {
                smschedule.RepeatTask_Every_Hour = context.RepeatTask_Every_Hour;
            }

            if (context.EndTime != null)
            {
                if (context.EndTime.Value != DateTime.MinValue)
                {
                    smschedule.EndTime = context.EndTime;
                }
            }

            // SchedulerType here is an SmAuthMode, separate from ScheduleType above. Server clears
            // both LocalScheduler and AppType. Windows sets only AppType. Any other non-None mode
            // clears only LocalScheduler.
            if (context.SchedulerType != SmAuthMode.None)
            {
                switch (context.SchedulerType)
                {
                    case SmAuthMode.Server:
                        smschedule.LocalScheduler = false;
                        smschedule.AppType = false;
                        break;
                    case SmAuthMode.Windows:
                        smschedule.AppType = true;
                        break;
                    default:
                        smschedule.LocalScheduler = false;
                        break;
                }
            }

            policy.Schedule = smschedule;

            return policy;
        }

        /// <summary>
        /// Checks and normalizes user input before ModifyPolicy builds the request. Each failure is
        /// thrown as an exception that ProcessRecord converts into a terminating error.
        /// </summary>
        private void ValidateInput()
        {
            // Builds the parameter set when none has been created yet, so the checks below have
            // the fields they read.
            if (context == null)
            {
                GetDynamicParameters();
            }

            // AllowSavedStateBackup, when given, must be "true" or "false" in any letter case. For
            // example, "TRUE" passes and "yes" is logged and rejected.
            if (backupContext != null && !string.IsNullOrEmpty(backupContext.AllowSavedStateBackup) &&
                backupContext.AllowSavedStateBackup.ToLower() != "true" &&
                backupContext.AllowSavedStateBackup.ToLower() != "false")
            {
                LogUtility.WriteLog(string.Format(SnapMgrResourceAccessor.GetString
                    (MessageConstants.IDS_CMDLET_INVALIDINPUT) +
                    "{0}", (PSHelper.GetPropertyName(() => backupContext.AllowSavedStateBackup))));

                throw new Exception(string.Format(SnapMgrResourceAccessor.GetString
                    (MessageConstants.IDS_CMDLET_INVALIDINPUT) +
                    "{0}", (PSHelper.GetPropertyName(() => backupContext.AllowSavedStateBackup))));
            }


            if (backupSMSQLContext != null)
            {
                // Fills the default group size, so AddSqlPolicy always has a DatabasesPerGroup
                // value to copy for SQL backups.
                if (backupSMSQLContext.DatabasesPerGroup == null)
                {
                    backupSMSQLContext.DatabasesPerGroup =
                        ApplicationTypeConstants.DEFAULT_DATABASES_PER_GROUP;
                }
            }

            if (backupSMSQLContext != null)
            {
                if (backupSMSQLContext.VerificationAfterBackup != null)
                {
                    // Turning on verification after backup without naming a verification policy is
                    // rejected here, before any service call.
                    if (backupSMSQLContext.VerificationAfterBackup.Value &&
                                    string.IsNullOrEmpty(backupSMSQLContext.VerificationPolicy))
                    {
                        LogUtility.WriteLog("Please specify a verification policy "
                            + "since Verification after backup option is enabled.");

                        throw new Exception("Please specify a verification policy "
                                + "since Verification after backup option is enabled. "
                                + (PSHelper.GetPropertyName(() => backupSMSQLContext.VerificationPolicy)));
                    }
                }
            }

            // The direct cast throws for a context of another type, and a null context skips the
            // schedule checks. Otherwise the schedule fields and policy name go to
            // PSHelper.ValidatePolicyInputs.
            if ((BackupOrCloneDynamicParameters)context != null)
            {
                PSHelper.ValidatePolicyInputs(((BackupOrCloneDynamicParameters)context).ScheduleType,
                    ((BackupOrCloneDynamicParameters)context).StartTime, ((BackupOrCloneDynamicParameters)context).DaysInterval,
                   ((BackupOrCloneDynamicParameters)context).DaysOfTheWeek, ((BackupOrCloneDynamicParameters)context).DaysoftheMonth,
                   ((BackupOrCloneDynamicParameters)context).MonthofTheYear, PolicyName, true, ((BackupOrCloneDynamicParameters)context).SchedulerType);
            }
        }


        /// <summary>
        /// PowerShell calls this through IDynamicParameters to get the extra parameters for the
        /// chosen policy and plugin type. Each later matching branch overwrites context, so the
        /// most specific set wins. For example, Backup with MSFT_SQL passes through the
        /// backup-or-clone, backup and SQL backup branches and returns the SQL backup set.
        /// </summary>
        public object GetDynamicParameters()
        {
            if (PolicyType == SmPolicyType.Backup || PolicyType == SmPolicyType.Clone)
            {
                backupOrcloneContext = new BackupOrCloneDynamicParameters();
                context = backupOrcloneContext;
            }

            if (PolicyType == SmPolicyType.Backup)
            {
                backupContext = new BackupDynamicParameters();
                context = backupContext;
            }



            // The null check covers a plugin type that is not yet set. Only the SQL plugin gets
            // plugin-specific sets.
            if ((PluginPolicyType != null) && (PluginPolicyType.SmCode == SmPluginCode.SMSQL) && (PolicyType == SmPolicyType.Backup))
            {
                backupSMSQLContext = new SMSQLBackupDynamicParameters();
                context = backupSMSQLContext;
            }

            if ((PluginPolicyType != null) && (PluginPolicyType.SmCode == SmPluginCode.SMSQL) && (PolicyType == SmPolicyType.Clone))
            {
                cloneContext = new SMSQLCloneDynamicParameters();
                context = cloneContext;
            }

            // Verification has a parameter set only for the SQL plugin. For any other combination,
            // context is not assigned by this method.
            if ((PluginPolicyType != null) && (PluginPolicyType.SmCode == SmPluginCode.SMSQL) && (PolicyType == SmPolicyType.Verification))
            {
                verificationContext = new SMSQLVerificationDynamicParameters();
                context = verificationContext;
            }

            // Returns the active set, which may be null. ModifyPolicy, AddGenericPolicy and
            // ValidateInput read the same object through the context field.
            return context;
        }
        #endregion Methods

        #region Members
        /// <summary>
        /// Each field keeps the instance created for its kind of parameter set.
        /// </summary>
        BackupDynamicParameters backupContext;
        SMSQLBackupDynamicParameters backupSMSQLContext;
        SMSQLCloneDynamicParameters cloneContext;
        SMSQLVerificationDynamicParameters verificationContext;
        private BackupOrCloneDynamicParameters backupOrcloneContext;
        /// <summary>
        /// Holds the parameter set most recently chosen by GetDynamicParameters, and is null until
        /// that method has matched a branch.
        /// </summary>
        private object context;
        #endregion Members
    }
}

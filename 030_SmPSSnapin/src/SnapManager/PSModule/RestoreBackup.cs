/*
 * Starts a restore of an application resource from a backup chosen by ID or by name. ProcessRecord
 * builds one SmRecoveryRequest in stages: backup identity, then email, EMS and AutoSupport flags,
 * then a SQL restore configuration for the SMSQL plugin, archive locators and alternate paths. It
 * sends the request through the restore proxy and writes out the resulting job. The SQL
 * configuration has to be built before the alternate-path step, which casts it to fill in the
 * target instance and database. Email parameters are dynamic and exist only when email is asked
 * for, and any exception along the way becomes one terminating error labelled Restore failed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using SMCoreContracts;
using SmPSSnapin;
using SnapMgrCoreResource;
using SnapMgrHelper;

namespace SnapManager.PSModule
{
    /// <summary>
    /// Restore backup to the corresponding resource
    /// </summary>
    [Cmdlet(VerbsData.Restore, "SmBackup", SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.Medium)]
    public class RestoreBackup : PSCmdLetBase, IDynamicParameters
    {
        #region Cmdlet Parameters

        /// <summary>
        /// Gets or sets the Type of the Plugin.
        /// </summary>
        /// <value>The type of the resource.</value>
        [Parameter(Position = 0, Mandatory = true,
                   ValueFromPipeline = false,
                   ValueFromPipelineByPropertyName = false, HelpMessage = "Type of Plugin")]
        [ValidateSet("MSFT_SQL", "VSC", "SCW")]
        public PluginCode PluginCode
        {
            // Only SMSQL gets a restore configuration. Other codes send the request without one,
            // and their alternate paths skip the SQL instance and database checks.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the resource ID.
        /// </summary>
        /// <value>The  Object Id.</value>
        [Parameter(Position = 1, Mandatory = true,
                   ValueFromPipeline = false,
                   ValueFromPipelineByPropertyName = false,
                   HelpMessage = "Application resource ID to be restored.")]
        public string AppObjectId
        {
            get;
            set;
        }

        /// <summary>
        /// Backup ID from which resource to be restored.
        /// </summary>
        [Parameter(Position = 2, Mandatory = false,
                   ValueFromPipeline = false,
                   ValueFromPipelineByPropertyName = false, HelpMessage = "Backup ID from which resource to be restored.")]
        public string BackupId
        {
            // Either BackupId or BackupName must be given. ProcessRecord stops with an error when
            // both are empty and otherwise sends whichever ones are set.
            get;
            set;
        }

        /// <summary>
        /// Backup Name from which resource to be restored
        /// </summary>
        [Parameter(Position = 3, Mandatory = false,
                   ValueFromPipeline = false,
                   ValueFromPipelineByPropertyName = false, HelpMessage = "Backup Name from which resource to be restored")]
        public string BackupName
        {
            get;
            set;
        }

        /// <summary>
        /// Log Restore type
        /// </summary>
        [Parameter(Position = 4, Mandatory = false,
                  ValueFromPipeline = false,
                  ValueFromPipelineByPropertyName = false, HelpMessage = "Type of LOG restore")]
        public SmSqlLogRestoreType? LogRestoreType
        {
            // Read only for SMSQL. ByTransactionLogs then needs LogCount, and BySpecificDate needs
            // LogCutOffDateTime.
            get;
            set;
        }

        /// <summary>
        /// Restore on Database Online
        /// </summary>
        [Parameter(Position = 5, Mandatory = false,
                   ValueFromPipeline = false,
                   ValueFromPipelineByPropertyName = false, HelpMessage = "Restore when Database is online")]
        public SwitchParameter RestoreWhenOnline
        {
            get;
            set;
        }

        /// <summary>
        /// Retain Replication
        /// </summary>
        [Parameter(Position = 6, Mandatory = false, ValueFromPipeline = false,
                  ValueFromPipelineByPropertyName = false, HelpMessage = "Retain replication settings")]
        public SwitchParameter RetainReplicationSettings
        {
            get;
            set;
        }

        /// <summary>
        /// Transaction Log
        /// </summary>
        [Parameter(Position = 7, Mandatory = false, ValueFromPipeline = false,
                  ValueFromPipelineByPropertyName = false, HelpMessage = "Create trasnaction log before restore")]
        public SwitchParameter CreateTransactionLog
        {
            get;
            set;
        }

        /// <summary>
        /// Fail on transaction log backup failure
        /// </summary>
        [Parameter(Position = 8, Mandatory = false, ValueFromPipeline = false,
                  ValueFromPipelineByPropertyName = false, HelpMessage = "Fail restore when transaction log backup fails")]
        public SwitchParameter FailOnTransactionLogBackupFailure
        {
            get;
            set;
        }

        /// <summary>
        /// SQL Database Recovery Model
        /// </summary>
        [Parameter(Position = 9, Mandatory = false,
                  ValueFromPipeline = false,
                  ValueFromPipelineByPropertyName = false, HelpMessage = "Database recovery model")]
        public SmSqlRecoveryModel? RecoveryModel
        {
            get;
            set;
        }

        /// <summary>
        /// Undo logs directory to restore Live SQL databases
        /// </summary>
        [Parameter(Position = 10, Mandatory = false,
                  ValueFromPipeline = false,
                  ValueFromPipelineByPropertyName = false, HelpMessage = "Undo Log directory")]
        public string UndoLogDirectory
        {
            // Wrapped into the SQL LogPath even when it is not given, in which case the path
            // inside is null.
            get;
            set;
        }

        /// <summary>
        /// Archive Location
        /// </summary>
        [Parameter(Position = 11, Mandatory = false,
                  ValueFromPipeline = false,
                  ValueFromPipelineByPropertyName = false, HelpMessage = "Specify the archieve location from where the resource is to be restored")]
        public Hashtable[] Archive
        {
            // Each hashtable supplies Primary and Secondary snapshot locator strings and yields
            // one SmArchivedLocator.
            get;
            set;
        }

        /// <summary>
        /// Online Alternate Restore
        /// </summary>
        [Parameter(Position = 12, Mandatory = false,
                  ValueFromPipeline = false,
                  ValueFromPipelineByPropertyName = false, HelpMessage = "Specify the alternate path for each file of the resource to be restored")]
        public Hashtable[] AlternatePath
        {
            // Each hashtable maps a Source path to a Destination path. For SMSQL, giving any
            // entries also makes SQLInstanceName and DatabaseName required.
            get;
            set;
        }

        /// <summary>
        /// Number of logs to apply.
        /// </summary>
        [Parameter(Position = 13, Mandatory = false,
                   ValueFromPipeline = false,
                   ValueFromPipelineByPropertyName = false, HelpMessage = "Number of logs to apply to a SQL Database after a full backup.")]
        public int? LogCount
        {
            // Must be non-null and non-zero when LogRestoreType is ByTransactionLogs; for other
            // types it is not read.
            get;
            set;
        }

        /// <summary>
        /// Cut off date & time for roll forward
        /// </summary>
        [Parameter(Position = 14, Mandatory = false,
                   ValueFromPipeline = false,
                   ValueFromPipelineByPropertyName = false, HelpMessage = "Cut off date & time to select log backups")]
        public DateTime? LogCutOffDateTime
        {
            get;
            set;
        }

        /// <summary>
        /// Prescript to be executed for recovery
        /// </summary>
        [Parameter(Position = 15,
                   Mandatory = false,
                   ValueFromPipeline = false,
                   ValueFromPipelineByPropertyName = true,
                   HelpMessage = "Pre script file UNC path with proper privileges for scripts accessibility, ('\\\\server\\share\\path\\file' for Universal Naming Convention (UNC) names).")]
        public string PreScriptCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Command to be executed before restore operation
        /// </summary>
        [Parameter(Position = 16,
                   Mandatory = false,
                   ValueFromPipeline = false,
                   ValueFromPipelineByPropertyName = true, HelpMessage = "PreScriptArguments")]
        public string PreScriptArguments
        {
            get;
            set;
        }

        /// <summary>
        /// SQL Instance Name
        /// </summary>
        [Parameter(Position = 17,
                   Mandatory = false,
                   ValueFromPipeline = false,
                   ValueFromPipelineByPropertyName = false, HelpMessage = "Name of the SQL Server Instance when restoring to an alternate path.")]
        public string SQLInstanceName
        {
            get;
            set;
        }

        /// <summary>
        /// Name of the Database to restore as
        /// </summary>
        [Parameter(Position = 18,
                   Mandatory = false,
                   ValueFromPipeline = false,
                   ValueFromPipelineByPropertyName = false, HelpMessage = "Name of the new database when restoring to an alternate path.")]
        public string DatabaseName
        {
            get;
            set;
        }

        /// <summary>
        /// Postscript to be executed for recovery
        /// </summary>
        [Parameter(Position = 19,
                   Mandatory = false,
                   ValueFromPipeline = false,
                   ValueFromPipelineByPropertyName = true, HelpMessage = "Post script file UNC path with proper privileges for scripts accessibility, ('\\\\server\\share\\path\\file' for Universal Naming Convention (UNC) names).")]
        public string PostScriptCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Command to be executed before restore operation
        /// </summary>
        [Parameter(Position = 20,
                   Mandatory = false,
                   ValueFromPipeline = false,
                   ValueFromPipelineByPropertyName = true, HelpMessage = "PostScriptArguments")]
        public string PostScriptArguments
        {
            get;
            set;
        }

        [Parameter(Position = 21,
                  Mandatory = false,
                  ValueFromPipeline = false,
                  ValueFromPipelineByPropertyName = true, HelpMessage = "Script timeout")]
        public int? ScriptTimeOut
        {
            // Copied into the SQL configuration only when it is given, so otherwise the
            // configuration keeps its own value.
            get;
            set;
        }
        #endregion

        #region Email Support

        /// <summary>
        /// Email support
        /// </summary>

        private SmPSSnapin.EmailParameters emailParameters;
        /// <summary>
        /// Setting this switch forces the Always preference in ProcessRecord, overriding whatever
        /// EmailPreference says.
        /// </summary>
        [Parameter]
        public SwitchParameter EnableEmail { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Select when to send emails.  Default: Never")]
        public SmEmailNotificationPreference? EmailPreference { get; set; }

        [Parameter(Mandatory = false,
            ValueFromPipeline = false,
            ValueFromPipelineByPropertyName = true, HelpMessage = "If enabled, log SnapCenter server events to storage system syslog")]
        public SwitchParameter EnableEms { get; set; }

        [Parameter(Mandatory = false,
            ValueFromPipeline = false,
            ValueFromPipelineByPropertyName = true, HelpMessage = "If enabled, send autosupport notification for failed operations to storage system")]
        public SwitchParameter EnableAsupOnFailure { get; set; }
        #endregion

        #region Overridden Methods
        /// <summary>
        /// PowerShell calls this during binding to learn any extra parameters. While email is
        /// neither switched on nor set to a preference other than Never, it returns the current
        /// field, which is null on a first call, so no email parameters appear. Otherwise it stores
        /// and returns a fresh EmailParameters object, and ProcessRecord later reads the values
        /// PowerShell binds onto it.
        /// </summary>
        public object GetDynamicParameters()
        {
            if (!EnableEmail && (!EmailPreference.HasValue || EmailPreference.Value == SmEmailNotificationPreference.Never))
            {
                return emailParameters;
            }

            // create an instance to define the parameters we want
            emailParameters = new SmPSSnapin.EmailParameters();

            // hand back an object that contains our dynamic parameters
            return emailParameters;
        }

        /// <summary>
        /// Do proccessing for Backup Cmdlet
        /// Cmdlet execution starts here.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                base.ProcessRecord();

                // Verify that we have a backup Name or an Id in the parameters and create a Backup Information object
                WriteVerbose(string.Format("Validating Backup parameteres"));

                // Either identifier is enough; the command stops only when both are null or empty.
                if (string.IsNullOrEmpty(BackupName) && string.IsNullOrEmpty(BackupId))
                {
                    ThrowTerminatingError(new ErrorRecord(new Exception(SnapMgrResourceAccessor.GetString("BACKUP_ID_NAME_SPECIFY")), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.InvalidArgument, this));
                }

                var request = new SmRecoveryRequest();
                request.PluginCode = this.PluginCode.SmCode;
                request.UserOperationContext.User.Token = PSCmdLetBase.Token;
                request.AppObject = new SmObject { Id = AppObjectId };

                var smbackupinfo = new SmBackupInfo();
                smbackupinfo.PrimaryBackup = new SmBackup();
                // Empty strings are turned into null so the service sees an unset identifier
                // rather than an empty one.
                smbackupinfo.PrimaryBackup.BackupName = string.IsNullOrEmpty(BackupName) ? null : BackupName;
                smbackupinfo.PrimaryBackup.BackupId = string.IsNullOrEmpty(BackupId) ? null : BackupId;
                // No co-backups are requested; the list is created empty.
                smbackupinfo.CoBackups = new List<SmBackup>();

                request.BackupInfo = smbackupinfo;

                // For example, -EnableEmail together with -EmailPreference Never still ends up as
                // Always, so request.EnableEmail becomes true.
                if (EnableEmail)
                {
                    EmailPreference = SmEmailNotificationPreference.Always;
                }

                // With no email option at all the preference defaults to Never, which makes
                // request.EnableEmail false.
                if (!EmailPreference.HasValue)
                {
                    EmailPreference = SmEmailNotificationPreference.Never;
                }

                request.EmailNotificationPreference = EmailPreference.Value;
                request.EnableEmail = request.EmailNotificationPreference != SmEmailNotificationPreference.Never;

                //set email parameters if EmailParameters has been defined and set
                if (null != emailParameters)
                {
                    // This runs only when GetDynamicParameters created emailParameters during
                    // binding, which happens only when email was requested.
                    request.EmailSMTPServer = emailParameters.EmailSMTPServer;
                    request.EmailSubject = emailParameters.EmailSubject;
                    request.EmailTo = emailParameters.EmailTo;
                    request.EmailFrom = emailParameters.EmailFrom;
                }
                // Casting a SwitchParameter to bool gives false when the switch was not passed.
                request.EnableEms = (bool)this.EnableEms;
                request.EnableAsupOnFailure = (bool)this.EnableAsupOnFailure;

                #region Build Configuration
                // This must run before the alternate-path step, which relies on
                // request.Configuration already being an SmSqlRestoreConfiguration.
                if (this.PluginCode.SmCode == SmPluginCode.SMSQL)
                {
                    // set the configuration for SQL only
                    this.BuildSQLRestoreConfiguration(request);
                }
                #endregion

                #region Build Archived Locators
                if (Archive != null && Archive.Any())
                {
                    this.BuildArchiveLocators(request);
                }
                #endregion

                #region Build Alternate Paths
                // Alternate paths are validated inside BuildAlternatePaths, and its exceptions
                // stop the restore before the proxy is called.
                if (AlternatePath != null && AlternatePath.Any())
                {
                    if (this.PluginCode.SmCode == SmPluginCode.SMSQL)
                    {
                        // Update Configuration with SQL Info
                        this.UpdateSQLAlternateRestoreParams(request);
                    }
                    this.BuildAlternatePaths(request);
                }
                #endregion


                #region Deference with Proxy Layer

                var response = SMSProxy.ProxyFactory.RestoreProxy.RestoreBackup(request);

                // A non-zero error code ends the command with the server's message. A null
                // response writes nothing and raises no error.
                if (response != null && response.Result._errorCode != 0)
                {
                    ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
                }

                if (response != null && response.Job != null)
                {
                    WriteObject(response.Job);
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Exceptions from the helpers end up here, including missing SQL parameters, an
                // invalid log count and failed path validation. Each is reported with only its
                // message under the Restore failed id.
                this.ThrowTerminatingError(new ErrorRecord(new System.Exception(ex.Message), "Restore failed", System.Management.Automation.ErrorCategory.InvalidResult, this));
            }
        }

        /// <summary>
        /// Requires both SQLInstanceName and DatabaseName and throws a plain Exception naming the
        /// missing one. The cast assumes request.Configuration already holds the SQL configuration,
        /// which ProcessRecord ensures by building it first under the same SMSQL check.
        /// </summary>
        private void UpdateSQLAlternateRestoreParams(SMCoreContracts.SmRecoveryRequest request)
        {
            if (string.IsNullOrEmpty(SQLInstanceName))
            {
                throw new Exception(string.Format(SnapMgrResourceAccessor.GetString(MessageConstants.PARAMETER_NOT_FOUND), "SQLInstanceName"));
            }

            if (string.IsNullOrEmpty(DatabaseName))
            {
                throw new Exception(string.Format(SnapMgrResourceAccessor.GetString(MessageConstants.PARAMETER_NOT_FOUND), "DatabaseName"));
            }

            SMCoreContracts.SmSqlRestoreConfiguration sqlConfig = (SmSqlRestoreConfiguration)request.Configuration;

            // Flags the restore as an alternate-path restore and names the target database and SQL
            // instance.
            sqlConfig.AlternatePath = true;
            sqlConfig.AlternateDatabase = new SmSqlDb()
            {
                Name = this.DatabaseName,
                SQLInstance = this.SQLInstanceName
            };
        }

        /// <summary>
        /// Creates the SQL configuration and attaches it to the request, then fills in log restore
        /// and script settings on that same object, so those later values still reach the request.
        /// </summary>
        private void BuildSQLRestoreConfiguration(SMCoreContracts.SmRecoveryRequest request)
        {
            SMCoreContracts.SmSqlRestoreConfiguration sqlconfig = new SMCoreContracts.SmSqlRestoreConfiguration();
            // Without -RecoveryModel the restore defaults to NonOperational.
            sqlconfig.RecoveryModel = RecoveryModel.HasValue ? (SmSqlRecoveryModel)RecoveryModel.Value : SmSqlRecoveryModel.NonOperational;

            sqlconfig.RestoreWhenOnline = this.RestoreWhenOnline;
            sqlconfig.CreateTransactionLog = this.CreateTransactionLog;
            sqlconfig.LogPath = new SmPath() { Path = this.UndoLogDirectory };
            sqlconfig.RetainReplicationSettings = this.RetainReplicationSettings;
            sqlconfig.FailOnTransactionLogBackupFailure = this.FailOnTransactionLogBackupFailure;

            request.Configuration = sqlconfig;

            #region Build Log Restore Information
            if (this.LogRestoreType != null)
            {
                if (this.LogRestoreType == SmSqlLogRestoreType.ByTransactionLogs)
                {
                    // Null and zero are rejected, while a negative count passes this check. For
                    // example, -LogRestoreType ByTransactionLogs -LogCount 3 sets LogCount to 3.
                    if (LogCount == null || LogCount == 0)
                    {
                        throw new Exception(SnapMgrResourceAccessor.GetString(MessageConstants.INVALID_LOG_COUNT));
                    }

                    sqlconfig.LogCount = LogCount.Value;
                }
                else if (this.LogRestoreType == SmSqlLogRestoreType.BySpecificDate)
                {
                    // BySpecificDate needs a cut-off time; without one the command stops with a
                    // terminating error.
                    if (this.LogCutOffDateTime != null)
                    {
                        sqlconfig.CutOffDateTime = this.LogCutOffDateTime;
                    }
                    else
                    {
                        this.ThrowTerminatingError(new ErrorRecord(new System.Exception("Specify Log cut off date time"), "Restore failed", System.Management.Automation.ErrorCategory.InvalidResult, this));
                    }
                }

                // Any other log restore type is passed on without any extra values being checked.
                sqlconfig.LogRestoreType = (SmSqlLogRestoreType)this.LogRestoreType;
            }
            #endregion

            #region Set Pre and Post Scripts
            // Each script field is set only when a non-empty value was given; otherwise the
            // configuration keeps its existing value.
            if (!string.IsNullOrEmpty(this.PreScriptCommand))
            {
                sqlconfig.PreScriptPath = this.PreScriptCommand;
            }

            if (!string.IsNullOrEmpty(this.PreScriptArguments))
            {
                sqlconfig.PreScriptArguments = this.PreScriptArguments;
            }

            if (!string.IsNullOrEmpty(this.PostScriptCommand))
            {
                sqlconfig.PostScriptPath = this.PostScriptCommand;
            }

            if (!string.IsNullOrEmpty(this.PostScriptArguments))
            {
                sqlconfig.PostScriptArguments = this.PostScriptArguments;
            }

            // Set defaut Timeout value if only Parameter has been set.
            if (this.ScriptTimeOut != null)
            {
                sqlconfig.ScriptTimeOut = this.ScriptTimeOut.Value;
            }

            #endregion
        }

        /// <summary>
        /// Adds one archived locator per hashtable, converting its Primary and Secondary strings
        /// with GetSnapshotLocator and keeping the order of Archive.
        /// </summary>
        private void BuildArchiveLocators(SMCoreContracts.SmRecoveryRequest request)
        {
            foreach (Hashtable item in Archive)
            {
                SMCoreContracts.SmArchivedLocator archivePath = new SMCoreContracts.SmArchivedLocator
                {
                    PrimaryLocator = SnapMgrHelper.UtilityHelper.GetSnapshotLocator(item.GetStringValue("Primary")),
                    SecondaryLocator = SnapMgrHelper.UtilityHelper.GetSnapshotLocator(item.GetStringValue("Secondary"))
                };

                request.ArchivedLocators.Add(archivePath);
            }
        }

        /// <summary>
        /// Adds every Source and Destination pair to the request first, then validates all the
        /// destination paths together.
        /// </summary>
        private void BuildAlternatePaths(SMCoreContracts.SmRecoveryRequest request)
        {
            // Need alternate paths
            foreach (Hashtable item in AlternatePath)
            {
                SmAlternatePath path = new SmAlternatePath()
                {
                    SourcePath = new SmPath() { Path = item.GetStringValue("Source") },
                    DestinationPath = new SmPath() { Path = item.GetStringValue("Destination") }
                };

                request.AlternatePaths.Add(path);
            }

            // Validate Destination Paths
            SMResult sMResult = GaldaLor.SnapManager.SmAlternatePathHelper.ValidateDestinationPaths(request.AlternatePaths);

            // A failed validation throws with the helper's message, which the catch in
            // ProcessRecord turns into the terminating error, so the restore is never sent.
            if (sMResult.Failed())
            {
                throw new Exception(sMResult._message);
            }
        }

        #endregion

    }

}

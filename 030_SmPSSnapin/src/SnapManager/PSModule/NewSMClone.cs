/*
 * Implements New-SmClone, which either runs a clone lifecycle for a dataset under a clone policy
 * or creates a SQL clone from a named backup. ProcessRecord confirms with ShouldProcess, and
 * CreateClone then validates the policy and picks a path. An empty BackupName or a scheduled call
 * goes to ExecuteCloneLifeCycle; anything else builds an SmCreateCloneRequest with instance, mount
 * point, resource, log restore, archived locator and notification settings. The service reply is
 * stored in a field, not written at once, and EndProcessing later turns a non-empty result message
 * into a terminating error or writes the reply and its job. The auth token is PSCmdLetBase.Token,
 * falling back to the Auth parameter when that is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using SMCoreContracts;
using SnapManager.Client.PSModule;
using SnapMgrCoreResource;
using SnapMgrHelper;
using SnapManager.SMSProxy;

namespace SnapManager.PSModule
{
    /// <summary>
    /// With ConfirmImpact Medium, the default confirm preference does not prompt. -Confirm or
    /// -WhatIf still reach the ShouldProcess call in ProcessRecord.
    /// </summary>
    [Cmdlet(VerbsCommon.New, "SmClone", SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.Medium)]
    public class NewSmClone : PSCmdLetBase, IScheduledCmdLet
    {
        /// <summary>
        /// Set to true by Dispose, which both EndProcessing and StopProcessing call.
        /// </summary>
        bool bDisposed = false;
        /// <summary>
        /// Holds the ShouldProcess answer from ProcessRecord, so EndProcessing emits output only
        /// for an accepted run.
        /// </summary>
        private bool bShouldContinue = false;
        /// <summary>
        /// Cleared when CreateClone catches an exception.
        /// </summary>
        bool bOperationSuccess = true;
        /// <summary>
        /// Holds the lifecycle reply from CreateClone until EndProcessing reports it. It is not set
        /// on the create-from-backup path.
        /// </summary>
        SmCloneLifeCycleResponse responseCloneLifeCycleResponse = null;
        /// <summary>
        /// Holds the create-from-backup reply. Both reply fields are overwritten by each record,
        /// and only their last values reach EndProcessing, which runs once.
        /// </summary>
        SmCreateCloneResponse responseCreateCloneResponse = null;

        /// <summary>
        /// In the Lifecycle set, CreateClone sends this as the protection group name to
        /// ExecuteCloneLifeCycle.
        /// </summary>
        [Parameter(Position = 0, ParameterSetName = "Lifecycle", Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Name of the clone dataset for clone lifecycle.")]
        [Alias("ds")]
        public string DatasetName { get; set; }

        /// <summary>
        /// Any non-empty value selects the create-from-backup path unless IsScheduled is true. It
        /// also names every SmObject in the archived details query.
        /// </summary>
        [Parameter(Position = 1, ParameterSetName = "CloneFromBackup", Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Name of backup to clone")]
        public string BackupName { get; set; }

        /// <summary>
        /// Belongs to every parameter set. On a string, Count() counts characters, so the policy
        /// validation in CreateClone runs only for a non-empty name.
        /// </summary>
        [Parameter(Position = 2, Mandatory = true, ValueFromPipelineByPropertyName = false, HelpMessage = "The name of the clone policy to be used for clone from backup.")]
        [Alias("po")]
        public string Policy { get; set; }

        /// <summary>
        /// Each hashtable becomes one SmHostResourceMapping through SmPsHostResourceHelper. These
        /// mappings are also what the archived details check walks.
        /// </summary>
        [Parameter(Position = 3, ParameterSetName = "CloneFromBackup", Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Resource Names to Clone")]
        public Hashtable[] Resources { get; set; }

        /// <summary>
        /// Used as both Name and Id of the target SQL instance. Discovery must know it, or the
        /// clone stops with NAME_NOT_EXISTS.
        /// </summary>
        [ValidateNotNullOrEmpty]
        [Parameter(Position = 4, ParameterSetName = "CloneFromBackup", Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Specify the instance to clone to")]
        public string CloneToInstance { get; set; }

        /// <summary>
        /// Cannot be combined with AssignMountPointUnderPath. Turning this switch on while setting
        /// the path stops the command.
        /// </summary>
        [Parameter(Position = 5, ParameterSetName = "CloneFromBackup", Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Use new drive.")]
        public SwitchParameter AutoAssignMountPoint { get; set; }

        /// <summary>
        /// When the switch is off and this is set, the value becomes
        /// CloneConfigurationFileSystem.AssignMountPointUnderPath.
        /// </summary>
        [Parameter(Position = 6, ParameterSetName = "CloneFromBackup", Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Specify the clone file mount path.")]
        [ValidateNotNullOrEmpty]
        public string AssignMountPointUnderPath { get; set; }

        /// <summary>
        /// Copied as is to the clone configuration's Suffix. When omitted, Suffix is null.
        /// </summary>
        [ValidateNotNullOrEmpty]
        [Parameter(Position = 7, ParameterSetName = "CloneFromBackup", Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Suffix.")]
        public string Suffix { get; set; }

        /// <summary>
        /// Each entry is read for the keys Primary and Secondary. Supplying any entry also makes
        /// the clone require a secondary copy for every resource.
        /// </summary>
        [Parameter(Position = 8, ParameterSetName = "CloneFromBackup", Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Archived Locators.")]
        public Hashtable[] ArchivedLocators { get; set; }

        /// <summary>
        /// Only BySpecificDate and ByTransactionLogs use the two parameters that follow.
        /// </summary>
        [Parameter(Position = 9, ParameterSetName = "CloneFromBackup", Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Type of LOG restore.")]
        public SmSqlLogRestoreType LogRestoreType { get; set; }

        /// <summary>
        /// Required when LogRestoreType is BySpecificDate and ignored otherwise.
        /// </summary>
        [Parameter(Position = 10, ParameterSetName = "CloneFromBackup", Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Cut off date & time to select log backups")]
        public DateTime? LogCutOffDateTime { get; set; }

        /// <summary>
        /// Copied only for ByTransactionLogs. If not given, the value 0 is sent.
        /// </summary>
        [Parameter(Position = 11, ParameterSetName = "CloneFromBackup", Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Number of logs to apply to a SQL Database after a full backup.")]
        public int LogCount { get; set; }

        /// <summary>
        /// Token used when PSCmdLetBase.Token is null or empty.
        /// </summary>
        [Parameter(Position = 12, Mandatory = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Authentication.")]
        [Alias("au")]
        public string Auth { get; set; }

        /// <summary>
        /// When true, CreateClone takes the lifecycle path even if BackupName is given, and it may
        /// ask the scheduler whether this is the last run.
        /// </summary>
        [Alias("is")]
        [Parameter(Position = 13, Mandatory = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Internal switch to determine Cmdlet invocation by scheduler.")]
        public bool IsScheduled { get; set; }

        [Parameter(Position = 14, Mandatory = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Internal switch to determine the cluster host name (FQDN) for which it is scheduled.")]
        [Alias("ics")]
        public string ClusterName { get; set; }

        [Parameter(Position = 15,Mandatory = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Internal switch that points to the SMS Base URL.")]
        [Alias("url")]
        public string SMSBaseUrl { get; set; }

        [Alias("nlb")]
        [Parameter(Position = 16, Mandatory = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Internal switch that indicates whether this host is part of NLB.")]
        public bool IsNLBHost { get; set; }

        /// <summary>
        /// Schedule name looked up through GetSchedulers to decide DeleteOnLastCloneResync.
        /// </summary>
        [Parameter(Position = 17, Mandatory = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Internal switch that indicates schedule name.")]
        public string ScheduleName { get; set; }

        /// <summary>
        /// Enable email notification for restore
        /// </summary>
        [Parameter(ParameterSetName = "CloneFromBackup", Mandatory = false)]
        public SwitchParameter EnableEmail { get; set; }

        /// <summary>
        /// SMTP Server to be used to send email
        /// </summary>
        [Parameter(ParameterSetName = "CloneFromBackup", Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "SMTP server to user to send the email.")]
        public string EmailSMTPServer { get; set; }

        /// <summary>
        /// Email from attribute to be used
        /// </summary>
        [Parameter(ParameterSetName = "CloneFromBackup", Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "The restore email will be sent from this address.")]
        public string EmailFrom { get; set; }

        /// <summary>
        /// Email to attribute to be used
        /// </summary>
        [Parameter(ParameterSetName = "CloneFromBackup", Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "The restore email will be sent to this address.")]
        public string EmailTo { get; set; }

        /// <summary>
        /// Subject of email
        /// </summary>
        [Parameter(ParameterSetName = "CloneFromBackup", Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Subject line in the email.")]
        public string EmailSubject { get; set; }

        /// <summary>
        /// Enable Sys Log for failed operation
        /// </summary>
        [Parameter(ParameterSetName = "CloneFromBackup", Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "If enabled, log SnapCenter server events to storage system syslog")]
        public SwitchParameter EnableSysLog { get; set; }

        /// <summary>
        /// Enable Asup notifciation for failed operation
        /// </summary>
        [Parameter(ParameterSetName = "CloneFromBackup", Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "If enabled, send autosupport notification for failed operations to storage system")]
        public SwitchParameter EnableAsupOnFailure { get; set; }

        /// <summary>
        /// Only logs. No validation happens before the first record.
        /// </summary>
        protected override void BeginProcessing()
        {
            WriteVerbose("Starting New-SmClone.");
            SnapMgrContracts.LogUtility.WriteLog("Starting New-SmClone.");
        }

        protected override void ProcessRecord()
        {
            // The answer is saved so EndProcessing skips output and Dispose when the user declined
            // or -WhatIf was given.
            bShouldContinue = ShouldProcess("New-SmClone");
            if (bShouldContinue)
            {
                try
                {
                    WriteVerbose("ProcessRecord New-SmClone - Begin");
                    // Base class record processing runs before the clone request is built.
                    base.ProcessRecord();

                    CreateClone();
                }
                catch (Exception e)
                {
                    SnapMgrContracts.LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Error, "New-SmClone failed reason = " + e.Message);
                    ThrowTerminatingError(new ErrorRecord(new System.Exception(e.Message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));
                }
                finally
                {
                    WriteVerbose("ProcessRecord New-SmClone - End");
                }
            }
        }

        /// <summary>
        /// PowerShell calls this when the pipeline is stopped, for example with Ctrl+C. It only
        /// marks the cmdlet disposed and does not cancel a service call already in flight.
        /// </summary>
        protected override void StopProcessing()
        {
            Dispose();
            WriteVerbose("Completed New-SmClone.");
            WriteDebug("Completed New-SmClone.");
        }

        /// <summary>
        /// Runs once after all records. Output and errors from the stored replies are emitted only
        /// here, not in ProcessRecord.
        /// </summary>
        protected override void EndProcessing()
        {
            if (bShouldContinue)
            {
                WriteVerbose("Completed New-SmClone.");
                WriteDebug("Completed New-SmClone.");

                if (responseCloneLifeCycleResponse != null)
                {
                    // A non-empty Result._message marks failure even though the service call
                    // itself returned.
                    if (!String.IsNullOrEmpty(responseCloneLifeCycleResponse.Result._message))
                    {
                        ThrowTerminatingError(new ErrorRecord(new System.Exception(responseCloneLifeCycleResponse.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));
                    }
                    else
                    {
                        // The whole response is written first, then its Job when one is present,
                        // so callers receive two objects.
                        WriteObject(responseCloneLifeCycleResponse);

                        if (responseCloneLifeCycleResponse != null && responseCloneLifeCycleResponse.Job != null)
                        {
                            WriteObject(responseCloneLifeCycleResponse.Job);
                        }
                    }
                }
                if (responseCreateCloneResponse != null)
                {
                    if (!String.IsNullOrEmpty(responseCreateCloneResponse.Result._message))
                    {
                        ThrowTerminatingError(new ErrorRecord(new System.Exception(responseCreateCloneResponse.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));
                    }
                    else
                    {
                        WriteObject(responseCreateCloneResponse);

                        if (responseCloneLifeCycleResponse != null && responseCloneLifeCycleResponse.Job != null)
                        {
                            WriteObject(responseCloneLifeCycleResponse.Job);
                        }
                    }
                }
                Dispose();
            }
        }

        /// <summary>
        /// Only sets bDisposed. No proxy or connection is released here.
        /// </summary>
        public void Dispose()
        {
            bDisposed = true;
        }

        /// <summary>
        /// Function to create clone
        /// </summary>
        private void CreateClone()
        {
            // Any exception in this method, including the validation throws, is caught below. The
            // catch clears bOperationSuccess and raises a terminating error labelled Clone failed.
            try
            {
                SnapMgrContracts.LogUtility.WriteLog("CreateClone Enter");
                List<SmPolicy> policyCollection = null;
                SmCloneLifeCycleRequest request = new SmCloneLifeCycleRequest();
                // The lifecycle request is built before the path is chosen, because
                // IsValidScheduledContext inspects it even when the backup path is taken later.
                request.Policy = new SmPolicy() { Name = Policy };
                request.ProtectionGroup = new SmProtectionGroup() { Name = DatasetName };
                request.UserOperationContext.User.Token = string.IsNullOrEmpty(PSCmdLetBase.Token) ? Auth: PSCmdLetBase.Token;
                // A false answer ends CreateClone silently. No reply is stored, so EndProcessing
                // writes nothing.
                if (!PSHelper.IsValidScheduledContext(this, request, request.Policy.Name, SmPolicyType.Clone))
                {
                    return;
                }
                #region validate Policy
                if (this.Policy != null && this.Policy.Count() > 0)
                {
                    string policyName = null;
                    List<string> cmdletPolicy = new List<string>();

                    cmdletPolicy.Add(this.Policy);

                    // ValidatePolicy fills policyName with the name it could not find, so a
                    // non-empty value aborts. The returned list feeds the schedule check below.
                    policyCollection = PSHelper.ValidatePolicy(cmdletPolicy, out policyName, SmPolicyType.Clone, SmSqlBackupType.UNKNOWN, this);
                    if (!string.IsNullOrEmpty(policyName))
                    {
                        throw new Exception(string.Format(SnapMgrResourceAccessor.GetString("POLICY_DOES_NOT_EXISTS"), policyName));
                    }
                }
                #endregion
                // Path choice example: BackupName "bk1" with IsScheduled false goes to
                // CreateClone. The same call with IsScheduled true, or any call without
                // BackupName, goes to the lifecycle service.
                if (string.IsNullOrEmpty(this.BackupName) || this.IsScheduled)
                {
                    if (this.IsScheduled)
                    {
                        SnapMgrContracts.LogUtility.WriteLog("Executing scheduled operation");

                        //Execute delete on last resync option if requested
                        if (policyCollection != null && policyCollection.Count > 0)
                        {
                            // Only the first validated policy is checked, and only for scheduled
                            // runs.
                            request.DeleteOnLastCloneResync = ShouldDeleteOnLastResync(policyCollection[0], this.ScheduleName);
                        }
                    }
                    
                    responseCloneLifeCycleResponse = ProxyFactory.CloneManagementProxy.ExecuteCloneLifeCycle(request);
                }
                else
                {
                    if (this.AutoAssignMountPoint == true && !string.IsNullOrEmpty(AssignMountPointUnderPath))
                    {
                        throw new Exception("Please select either of the option from AutoAssignMountPoint and AssignMountPointUnderPath");
                    }
                    SmCreateCloneRequest createCloneRequest = new SmCreateCloneRequest();

                    createCloneRequest.Policy = new SmPolicy() { Name = Policy };
                    createCloneRequest.UserOperationContext.User.Token = string.IsNullOrEmpty(PSCmdLetBase.Token) ? Auth: PSCmdLetBase.Token;
                    SmBackupInfo backupInfo = new SmBackupInfo();
                    backupInfo.PrimaryBackup = new SmBackup();
                    backupInfo.PrimaryBackup.BackupName = BackupName;
                    createCloneRequest.Backups = new List<SmBackupInfo>();
                    createCloneRequest.UserOperationContext.User.Token = string.IsNullOrEmpty(PSCmdLetBase.Token) ? Auth: PSCmdLetBase.Token;
                    createCloneRequest.Backups.Add(backupInfo);

                    SmCloneConfiguration configuration = new SmCloneConfiguration();
                    SmSqlCloneConfiguration sqlClone = new SmSqlCloneConfiguration();

                    configuration.CloneConfigurationApplication = sqlClone;

                    sqlClone.CloneToInstance = new SmSQLServerInstance();
                    sqlClone.CloneToInstance.Name = this.CloneToInstance;
                    // Name and Id carry the same user string, so discovery is queried by that
                    // value.
                    sqlClone.CloneToInstance.Id = this.CloneToInstance;

                    SmGetResourceInfoRequest resourceRequest = new SmGetResourceInfoRequest();
                    resourceRequest.UserOperationContext.User.Token = string.IsNullOrEmpty(PSCmdLetBase.Token) ? Auth: PSCmdLetBase.Token;
                    resourceRequest.AppObject = sqlClone.CloneToInstance;
                    SmGetResourceInfoResponse resourceResult = ProxyFactory.DiscoveryProxyManager.GetResourceInfo(resourceRequest);
                    // Any non-zero error code is reported as an unknown instance name.
                    if (resourceResult.Result._errorCode != 0)
                    {
                        throw new System.Exception(String.Format(SnapMgrResourceAccessor.GetString("NAME_NOT_EXISTS"), this.CloneToInstance));
                    }
                    configuration.Suffix = this.Suffix;
                    // Auto-assign wins, then an explicit path. Otherwise AutoAssignMountPoint is
                    // written as false because the switch is absent.
                    if (AutoAssignMountPoint == true)
                    {
                        configuration.CloneConfigurationFileSystem.AutoAssignMountPoint = (bool)this.AutoAssignMountPoint;
                    }
                    else if (!string.IsNullOrEmpty(this.AssignMountPointUnderPath))
                    {
                        configuration.CloneConfigurationFileSystem.AssignMountPointUnderPath = this.AssignMountPointUnderPath;
                    }
                    else
                    {
                        //set default value to false
                        configuration.CloneConfigurationFileSystem.AutoAssignMountPoint = (bool)this.AutoAssignMountPoint;
                    }

                    //Add Resource
                    if (this.Resources != null && this.Resources.Any())
                    {
                        List<SmHostResourceMapping> resources = new List<SmHostResourceMapping>();
                        foreach (var resource in Resources)
                        {
                            // The helper receives false for every hashtable, and the list keeps
                            // the order of Resources.
                            SmHostResourceMapping hostResourceMapping = SmPsHostResourceHelper.AddToHostResourceMapping(resource, false);
                            resources.Add(hostResourceMapping);
                        }
                        sqlClone.Resources = resources;
                    }

                    configuration.CloneConfigurationApplication = sqlClone;

                    sqlClone.LogRestoreType = this.LogRestoreType;

                    // A missing cut-off date ends the command before any clone request is sent.
                    if (sqlClone.LogRestoreType == SmSqlLogRestoreType.BySpecificDate)
                    {
                        if (LogCutOffDateTime.HasValue)
                        {
                            sqlClone.LogCutOffDateTime = new DateTime?(LogCutOffDateTime.Value);
                        }
                        else
                        {
                            this.ThrowTerminatingError(new ErrorRecord(new Exception("Specify Log cut off date time"), "Clone failed", ErrorCategory.InvalidArgument, this));
                        }
                    }

                    if (sqlClone.LogRestoreType == SmSqlLogRestoreType.ByTransactionLogs)
                    {
                        sqlClone.LogCount = this.LogCount;
                    }

                    //Archved Locators
                    if (ArchivedLocators != null && ArchivedLocators.Any())
                    {
                        // Locators are added to configuration.ArchivedLocators before the request
                        // takes the configuration.
                        BuildArchivedLocators(configuration);
                    }
                    
                    createCloneRequest.CloneConfiguration = configuration;

                    //Hydrate the request with user supplied protection group params such as sys log and Asup
                    createCloneRequest.ProtectionGroup = new SmProtectionGroup();
                    // The casts turn absent switches into false. The email fields stay null when
                    // not given.
                    createCloneRequest.ProtectionGroup.EnableAsupOnFailure = (bool)this.EnableAsupOnFailure; 
                    createCloneRequest.ProtectionGroup.EnableSysLog = (bool)this.EnableSysLog;
                    createCloneRequest.ProtectionGroup.EnableEmail = (bool)EnableEmail;
                    createCloneRequest.ProtectionGroup.EmailSMTPServer = this.EmailSMTPServer;
                    createCloneRequest.ProtectionGroup.EmailSubject = this.EmailSubject;
                    createCloneRequest.ProtectionGroup.EmailTo = this.EmailTo;
                    createCloneRequest.ProtectionGroup.EmailFrom = this.EmailFrom;

                    // If the request needs archvied details, then make a GetArchivedDetails call
                    if (ArchivedLocators != null && ArchivedLocators.Any() && !GetArchievedDetailsForResources(configuration.CloneConfigurationApplication.Resources))
                    {
                        // An empty resource list also makes GetArchievedDetailsForResources return
                        // false, so archived locators without resources stop here with
                        // NO_SECONDARY.
                        this.ThrowTerminatingError(new ErrorRecord(new Exception(SnapMgrResourceAccessor.GetString(MessageConstants.NO_SECONDARY)), string.Empty, ErrorCategory.ObjectNotFound, this));
                    }

                    // The reply is only stored here. Its result message is checked in
                    // EndProcessing.
                    responseCreateCloneResponse = ProxyFactory.CloneManagementProxy.CreateClone(createCloneRequest);
                }
            }
            catch (Exception ex)
            {
                this.bOperationSuccess = false;
                // The error category is InvalidArgument whatever the cause.
                this.ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), "Clone failed", ErrorCategory.InvalidArgument, this));
                SnapMgrContracts.LogUtility.WriteLog("CreateClone failed reason = " + ex.Message);
            }
            SnapMgrContracts.LogUtility.WriteLog("CreateClone Exit");
        }

        /// <summary>
        /// Gets the archived details for requested resources
        /// </summary>
        /// <param name="DsResources"></param>
        /// <returns></returns>
        public bool GetArchievedDetailsForResources(List<SmHostResourceMapping> DsResources)
        {
            // An absent or empty resource list returns false, which the caller treats as no
            // secondary found.
            if (DsResources == null || !DsResources.Any())
            {
                return false;
            }
            // The flag starts true and is only ever cleared. The result is true only when the
            // service returns at least one detail and every detail has a secondary; details with 2
            // and 0 secondaries give false.
            bool bSecondaryFound = true;
            // One request collects app objects from all resources and is tagged with the SQL
            // plugin code.
            SmGetArchivedDetailsRequest getArchivedDetails = new SmGetArchivedDetailsRequest { PluginCode = SmPluginCode.SMSQL };
            // When both PSCmdLetBase.Token and Auth are null, the token is left as the request was
            // built.
            if (PSCmdLetBase.Token != null || Auth != null)
            {
                getArchivedDetails.UserOperationContext.User.Token = string.IsNullOrEmpty(PSCmdLetBase.Token) ? Auth : PSCmdLetBase.Token;
            }
            foreach (var resource in DsResources)
            {
                if (resource.AppObjects != null && resource.AppObjects.Any())
                {
                    foreach (var appObject in resource.AppObjects)
                    {
                        if (appObject != null)
                        {
                            // The query names the backup, on a copy of each app object, so that the
                            // clone request keeps the resource names.
                            getArchivedDetails.AppObjects.Add(new SmObject(BackupName, appObject.Type) { Id = appObject.Id, Host = appObject.Host, Auth = appObject.Auth });
                        }
                    }
                }
            }
            // On failure GetArchivedDetails returns a fresh response, which the null-or-empty
            // check below turns into false.
            var response = GetArchivedDetails(getArchivedDetails);
            if (response == null ||
                response.ArchivedDetails == null ||
                !response.ArchivedDetails.Any())
            {
                bSecondaryFound = false;
            }
            else
            {
                foreach (var archivedDetail in response.ArchivedDetails)
                {
                    if (archivedDetail.Secondaries == null || archivedDetail.Secondaries.Count == 0)
                    {
                        bSecondaryFound = false;
                    }
                }
            }
            return bSecondaryFound;
        }

        /// <summary>
        /// Calls the backup proxy and returns its reply only when the reply, its ArchivedDetails
        /// and its Result are all present and Result does not report failure. In every other case a
        /// new SmGetArchivedDetailsResponse is returned, so callers never get null from here.
        /// </summary>
        public SmGetArchivedDetailsResponse GetArchivedDetails(SmGetArchivedDetailsRequest request)
        {
            SmGetArchivedDetailsResponse response = ProxyFactory.BackupProxy.GetArchivedDetails(request);
            SmGetArchivedDetailsResponse smGetArchivedDetailsResponse = new SmGetArchivedDetailsResponse();
            if (response == null ||
                response.ArchivedDetails == null ||
                response.Result == null)
            {
                return smGetArchivedDetailsResponse;
            }
            if (response.Result.Failed())
            {
                return smGetArchivedDetailsResponse;
            }
            smGetArchivedDetailsResponse = response;
            return smGetArchivedDetailsResponse;
        }

        /// <summary>
        /// Function to build archived locator
        /// </summary>
        /// <param name="cloneConfiguration"></param>
        private void BuildArchivedLocators(SmCloneConfiguration cloneConfiguration)
        {
            // UtilityHelper.GetSnapshotLocator parses each hashtable's Primary and Secondary
            // strings into one SmArchivedLocator pair. The order of ArchivedLocators is kept.
            foreach (Hashtable archivedLocator in ArchivedLocators)
            {
                SmArchivedLocator locator = new SmArchivedLocator
                {
                    PrimaryLocator = UtilityHelper.GetSnapshotLocator(archivedLocator.GetStringValue("Primary")),
                    SecondaryLocator = UtilityHelper.GetSnapshotLocator(archivedLocator.GetStringValue("Secondary"))
                };
                cloneConfiguration.ArchivedLocators.Add(locator);
            }
        }

        /// <summary>
        /// Check whether this is last run of the schedule
        /// </summary>
        /// <returns></returns>
        private bool ShouldDeleteOnLastResync(SmPolicy policy, string scheduleName)
        {
            // Returns true only when the clone policy asks to delete on schedule expiry and the
            // named schedule is non-recurring with NextRunTime equal to DateTime.MinValue.
            SnapMgrContracts.LogUtility.WriteLog("Checking is this is last run of schedule");

            bool shouldDeleteOnLastResync = false;
            SmClonePolicy clonePolicy = policy as SmClonePolicy;
            if (!clonePolicy.DeleteCloneOnScheduleExpiry)
            {
                SnapMgrContracts.LogUtility.WriteLog("do not delete clone so continue with resync");
                return false;
            }

            SnapMgrContracts.LogUtility.WriteLog("Querying scheduler information ");
            SnapMgrContracts.SmGetSchedulerRequest request = new SnapMgrContracts.SmGetSchedulerRequest();
            request.SchedulerName = scheduleName;
            request.UserOperationContext.User.Token = string.IsNullOrEmpty(PSCmdLetBase.Token) ? Auth : PSCmdLetBase.Token; ;
            SnapMgrContracts.SmGetSchedulerResponse schedulerResponse = ProxyFactory.ProtectionProxyManager.GetSchedulers(request);

            // A failed query and an empty schedule list both abort the clone. The exception
            // message uses the ScheduleName property.
            if (schedulerResponse.Result._errorCode != 0)
            {
                throw new Exception("Failed to query information for schedule " + ScheduleName);
            }
            else if (schedulerResponse.SchedulerInfo != null && schedulerResponse.SchedulerInfo.Count == 0)
            {
                throw new Exception("Can not find schedule " + ScheduleName);
            }

            // Only the first returned schedule is examined.
            SnapMgrContracts.SmSchedulerInfo schedulerInfo = schedulerResponse.SchedulerInfo[0];

            SnapMgrContracts.LogUtility.WriteLog("Scheduler info is ::" + SnapMgrHelper.SmSerializer.WriteObject(schedulerInfo));

            // A recurring schedule always leaves the result false, so its runs never request
            // delete on resync.
            if (schedulerInfo.SchedulerType != SMCoreContracts.SmSchedulerType.RECURRING)
            {
                 SnapMgrContracts.LogUtility.WriteLog("Next run time is " + schedulerInfo.NextRunTime.ToString());
                // Example: a one-time schedule whose NextRunTime is DateTime.MinValue gives true,
                // while any other NextRunTime keeps false.
                if (schedulerInfo.NextRunTime.Equals(DateTime.MinValue))
                {
                    SnapMgrContracts.LogUtility.WriteLog("Last run time for schedule, returning true");
                    shouldDeleteOnLastResync = true;
                }
            }

            return shouldDeleteOnLastResync;
        }
    }
}

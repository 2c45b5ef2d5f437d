/*
 * Implements the Add-SmCloneDataSet cmdlet, which checks its parameters and then sends one create
 * request to the protection service. The request holds a clone-type configuration that targets a
 * SQL Server instance. ProcessRecord runs the checks and calls AddDataSet. AddDataSet fills the
 * shared request field and first confirms through the discovery proxy that the target instance
 * exists. When archived locators are given, it also confirms through the backup proxy that every
 * resource has a secondary. The reply is kept in the response field, and EndProcessing writes it
 * to the pipeline only if ShouldProcess allowed the run. Email settings come from a dynamic
 * parameter object that GetDynamicParameters creates during parameter binding.
 */
using SMCoreContracts;
using SnapManager.PSModule;
using SnapManager.SMSProxy;
using SnapMgrContracts;
using SnapMgrCoreResource;
using SnapMgrHelper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Text;

namespace SmPSSnapin
{
    /// <summary>
    /// Defines the Cmdlet Add-SmCloneDataSet cmdlet
    /// </summary>
    [Cmdlet(VerbsCommon.Add, "SmCloneDataSet", SupportsShouldProcess = true)]
    public class PSAddCloneDatsSet : PSCmdLetBase, IDynamicParameters
    {
        /// <summary>
        /// Stays null unless GetDynamicParameters created it; AddDataSet copies the SMTP fields
        /// into the request only when it is non-null.
        /// </summary>
        private EmailParametersBody emailParameters = null;
        bool bDisposed = false;
        /// <summary>
        /// Holds the ShouldProcess answer from ProcessRecord so that EndProcessing skips all output
        /// when the user declined or -WhatIf was used.
        /// </summary>
        bool bShouldContinue = false;


        /// <summary>
        /// Set only when AddDataSet reaches the CreateProtectionGroup call, so it remains null if a
        /// check failed earlier; EndProcessing tests it for null before use.
        /// </summary>
        SmCreateProtectionGroupResponse response;

        /// <summary>
        /// Built from scratch on each AddDataSet call and passed whole to the protection proxy.
        /// </summary>
        SmCreateProtectionGroupRequest request;

        /// <summary>
        /// Defines the DataSetName parameter
        /// </summary>
        [Parameter(Position = 0, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Specify the clone dataset name."), ValidateNotNullOrEmpty, ValidateLength(1, 250)]
        public string DataSetName { get; set; }

        /// <summary>
        /// Optional, but if given it cannot be empty; when omitted the protection group description
        /// is left null.
        /// </summary>
        [Parameter(Position = 1, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Specfiy the clone description."), ValidateNotNullOrEmpty]
        public string Description { get; set; }

        /// <summary>
        /// Defines the Policies parameter
        /// </summary>
        [Parameter(Position = 2, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Policies to Set.")]
        public List<string> Policies { get; set; }

        /// <summary>
        /// Defines the CloneToInstance parameter
        /// </summary>
        [Parameter(Position = 3, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Specify the clone instance name."), ValidateNotNullOrEmpty]
        public string CloneToInstance { get; set; }

        /// <summary>
        /// Defines the Resources parameter
        /// </summary>
        [Parameter(Position = 4, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Resource Names.")]
        public Hashtable[] Resources { get; set; }

        /// <summary>
        /// Defines the AutoAssignMountPoint parameter
        /// </summary>
        [Parameter(Position = 5, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Mount point for clone will be assigned automatically")]
        public SwitchParameter AutoAssignMountPoint { get; set; }

        /// <summary>
        /// Defines the AssignMountPointUnderPath parameter
        /// </summary>
        [Parameter(Position = 6, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Clone will be mounted under specified mount point"), ValidateNotNullOrEmpty]
        public string AssignMountPointUnderPath { get; set; }

        /// <summary>
        /// Defines the Suffix parameter
        /// </summary>
        [Parameter(Position = 7, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Suffix."), ValidateNotNullOrEmpty]
        public string Suffix { get; set; }

        /// <summary>
        /// Defines the SchedulerRunAsName parameter
        /// </summary>
        [Parameter(Position = 8, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "RunAs name for Scheduler")]
        public string SchedulerRunAsName { get; set; }

        /// <summary>
        /// Defines the SchedulerInstance parameter
        /// </summary>
        [Parameter(Position = 9, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Scheduler Instance name")]
        public string SchedulerInstance { get; set; }

        /// <summary>
        /// Defines the ArchivedLocators parameter
        /// </summary>
        [Parameter(Position = 10, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Archived Locators.")]
        public Hashtable[] ArchivedLocators { get; set; }

        /// <summary>
        /// Defines the Enable Asup on failure
        /// </summary>
        [Parameter(Position = 11, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Enable ASUP on failure")]
        public SwitchParameter EnableAsupOnFailure { get; set; }

        /// <summary>
        /// Defines the Enable Syslog on failure
        /// </summary>
        [Parameter(Position = 12, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Enable syslog")]
        public SwitchParameter EnableSysLog { get; set; }

        /// <summary>
        /// Send email notifications
        /// </summary>
        [Parameter(Position = 13)]
        public SwitchParameter EnableEmail { get; set; }
        /// <summary>
        /// Defines the email preference
        /// </summary> 
        [Parameter(Mandatory = false, HelpMessage = "Select when to send emails.  Default: Never")]
        public SmEmailNotificationPreference? EmailPreference { get; set; }

        /// <summary>
        /// Passed unchanged into the request's CustomSnapshotFormat; the cmdlet does not parse or
        /// check the format string.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Please specify format like $Dataset$Policy$HostName$CustomText")]
        public string CustomSnapShotFomat { get; set; }

        /// <summary>
        /// Limited to 100 characters by binding; copied unchanged into the request.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Please specify custom text for snapshot name"), ValidateLength(0, 100)]
        public string CustomText { get; set; }

        /// <summary>
        /// PowerShell calls this during parameter binding. It returns null when email is not
        /// requested, so no extra parameters appear. Otherwise it returns a new EmailParametersBody
        /// whose properties become parameters, and the object keeps the bound values for AddDataSet
        /// to read.
        /// </summary>
        public Object GetDynamicParameters()
        {
            // Email is on when the switch is set or when a preference other than Never is given; a
            // null preference alone does not turn it on.
            if (EnableEmail || (EmailPreference != null && EmailPreference.Value != SmEmailNotificationPreference.Never))
            {
                emailParameters = new EmailParametersBody();
            }
            return emailParameters;
        }
        /// <summary>
        /// Overrides the BeginProcessing method
        /// </summary>
        protected override void BeginProcessing()
        {
            // Does not call base.BeginProcessing, so the session-token check and log setup in
            // PSCmdLetBase are not run from here for this cmdlet.
            WriteVerbose("Starting Add-SmCloneDataSet.");
            LogUtility.WriteLog("Starting Add-SmCloneDataSet.");
        }

        /// <summary>
        /// Overrides the ProcessRecord method
        /// </summary>
        protected override void ProcessRecord()
        {
            // The assignment inside the condition is deliberate: it stores the answer for
            // EndProcessing while also gating the work.
            if (bShouldContinue = ShouldProcess("Add-SmCloneDataSet"))
            {
                try
                {
                    WriteVerbose("ProcessRecord Add-SmCloneDataSet - Begin");

                    // Any exception thrown from here on, including those from the validations
                    // below, is caught further down and rethrown as a single terminating error.
                    base.ProcessRecord();
                    // Mandatory binding with ValidateNotNullOrEmpty already ensures a non-empty
                    // name, so this check runs on every invocation that reaches it.
                    if (!String.IsNullOrEmpty(DataSetName))
                        DataSet.IsAlphaNumeric(DataSetName);

                    // Runs before the resource and policy-existence checks below, using the
                    // Verification policy type, the scheduler instance and the run-as name.
                    DataSet.IsSQLSchedulerPolicy(Policies, SmPolicyType.Verification.ToString(), SchedulerInstance, SchedulerRunAsName);

                    

                    // An empty array passed to -Resources is rejected here, before any request is
                    // built; the message is logged and then thrown.
                    if (Resources != null && !Resources.Any())
                    {
                        LogUtility.WriteLog(SnapMgrResourceAccessor.GetString(MessageConstants.IDS_INVALID_RESOURCES_INPUT));
                        throw new Exception(SnapMgrResourceAccessor.GetString(MessageConstants.IDS_INVALID_RESOURCES_INPUT));
                    }

                    // Policies that do not exist are reported by name, and a policy of another type
                    // than Verification stops the operation, as in Set-SmCloneDataSet.
                    if (Policies != null && (Policies.Count() > 0))
                    {
                        // A non-empty return is read as the name of a policy that failed the
                        // check, and it is placed into the localized error text.
                        string invalidPolicy = PSHelper.ValidatePolicy(Policies, SmPolicyType.Verification, SmSqlBackupType.FullBackup);
                        if (!String.IsNullOrEmpty(invalidPolicy))
                        {
                            throw new Exception(string.Format(SnapMgrResourceAccessor.GetString("POLICY_DOES_NOT_EXISTS"), invalidPolicy));
                        }
                    }

                    AddDataSet();
                }
                catch (Exception ex)
                {
                    LogUtility.WriteLog("Add-SmCloneDataSet failed reason = " + ex.Message);
                    // Only the message is carried into the new exception, so the original
                    // exception type and stack trace do not reach the caller; the log line above
                    // is the only record of the failure.
                    ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
                }
                finally
                {
                    // Runs on both success and failure, so the End marker appears even when a
                    // terminating error is raised.
                    WriteVerbose("ProcessRecord Add-SmCloneDataSet - End");
                }
            }
        }

        /// <summary>
        /// Overrides the StopProcessing method
        /// </summary>
        protected override void StopProcessing()
        {
            // Only marks the object as disposed; no request in progress is cancelled.
            Dispose();
            WriteVerbose("Completed Add-SmCloneDataSet.");
            WriteDebug("Completed Add-SmCloneDataSet.");
        }
        /// <summary>
        /// Does not call base.EndProcessing, so the base class's End processing log lines are not
        /// written for this cmdlet.
        /// </summary>
        protected override void EndProcessing()
        {
            if (bShouldContinue)
            {
                WriteVerbose("Completed Add-SmCloneDataSet.");
                WriteDebug("Completed Add-SmCloneDataSet.");

                // A null response means AddDataSet stopped before sending the request, so nothing
                // is written.
                if (response != null)
                {
                    // if there is no error
                    if (response.Result._errorCode == 0)
                    {
                        // A zero error code writes the created protection group. Any non-zero code
                        // writes the Result object itself, which can only happen when its message
                        // was empty, because AddDataSet raises a terminating error for a non-empty
                        // message.
                        WriteObject(response.ProtectionGroup);
                    }
                    else
                    {
                        WriteObject(response.Result);
                    }
                }

                Dispose();
            }
        }
        /// <summary>
        /// Only sets the flag; nothing else in the class reads bDisposed or releases resources.
        /// </summary>
        public void Dispose()
        {
            bDisposed = true;
        }

        /// <summary>
        ///  Creates a new PowerShell data-set object, and adds it to the data connection manager. 
        /// </summary>
        private void AddDataSet()
        {
                try
            {
                LogUtility.WriteLog("AddCloneDataSet Enter");
                // The two mount-point options are mutually exclusive; giving both fails before any
                // request object is created.
                if ((bool)AutoAssignMountPoint && !string.IsNullOrEmpty(AssignMountPointUnderPath))
                {
                    throw new Exception("Please select either of the option from AutoAssignMountPoint and AssignMountPointUnderPath");
                }               
                request = new SmCreateProtectionGroupRequest();
                // A non-empty run-as name changes how each resource hashtable is converted to a
                // mapping, and it also attaches an SmAuth to the protection group.
                bool _isRunAS = !string.IsNullOrEmpty(SchedulerRunAsName);
                request.ProtectionGroup.Name = DataSetName;
                request.ProtectionGroup.Description = Description;

                // Fills the protection group's own host-resource mapping list; the same hashtables
                // are converted again further down for the clone configuration.
                if (Resources != null && Resources.Any())
                {
                    foreach (Hashtable resource in Resources)
                    {
                        SmHostResourceMapping mapping = SmPsHostResourceHelper.AddToHostResourceMapping(resource,_isRunAS);
                        request.ProtectionGroup.HostResourceMaping.Add(mapping);
                    }
                }
                if (_isRunAS)
                {
                    request.ProtectionGroup.Auth = new SmAuth() { RunAsName = SchedulerRunAsName };
                }


                if (Policies != null)
                {
                    // Each policy is sent by name only; existence and type were already checked in
                    // ProcessRecord.
                    Policies.ForEach(policy =>
                        {
                            request.ProtectionGroup.Policies.Add(new SmPolicy { Name = policy });
                        });
                }

                // The group type is set to Backup, while the attached configuration below is
                // marked as Clone.
                request.ProtectionGroup.ProtectionGroupType = SmProtectionGroupType.Backup;
                // Uses the static session token shared by all cmdlets; this request and the
                // resource lookup below both use it.
                request.UserOperationContext.User.Token = PSCmdLetBase.Token;

                //Configuration               
                SmCloneConfiguration cloneConfiguration = new SmCloneConfiguration();
                SmSqlCloneConfiguration sqlCloneConfiguration = new SmSqlCloneConfiguration();
                cloneConfiguration.CloneConfigurationApplication = sqlCloneConfiguration;

                sqlCloneConfiguration.CloneToInstance = new SmSQLServerInstance();
                sqlCloneConfiguration.CloneToInstance.Name = CloneToInstance;

                // The instance name is used as its Id too, and the GetResourceInfo lookup below
                // depends on that Id.
                sqlCloneConfiguration.CloneToInstance.Id = CloneToInstance;              

                SmGetResourceInfoRequest smGetInfoReq = new SmGetResourceInfoRequest();
                smGetInfoReq.UserOperationContext.User.Token = PSCmdLetBase.Token;
                smGetInfoReq.AppObject = sqlCloneConfiguration.CloneToInstance;

                // Only the error code of this lookup is checked; a non-zero code aborts with the
                // server's message, and no other part of the response is used.
                SmGetResourceInfoResponse resourceInfoResponse = SnapManager.SMSProxy.ProxyFactory.DiscoveryProxyManager.GetResourceInfo(smGetInfoReq);
                if (resourceInfoResponse.Result._errorCode != 0)
                {
                    throw new Exception(resourceInfoResponse.Result._message);
                }

                // The SwitchParameter is cast explicitly; when the switch is absent this stores
                // false.
                cloneConfiguration.CloneConfigurationFileSystem.AutoAssignMountPoint = (bool)AutoAssignMountPoint;                                
                cloneConfiguration.CloneConfigurationFileSystem.AssignMountPointUnderPath = AssignMountPointUnderPath;                
                cloneConfiguration.Suffix = Suffix;
                // Builds a separate list of mappings for the clone configuration, so the clone and
                // the protection group each hold their own mapping objects converted from the same
                // input.
                if (Resources != null && Resources.Any())
                {
                    List<SmHostResourceMapping> hostMappingList = new List<SmHostResourceMapping>();
                    foreach (Hashtable resource in Resources)
                    {
                        SmHostResourceMapping hostMapping = SmPsHostResourceHelper.AddToHostResourceMapping(resource, _isRunAS);
                        hostMappingList.Add(hostMapping);
                    }
                    cloneConfiguration.CloneConfigurationApplication.Resources = hostMappingList;

                }

                // Locators are added to the configuration before the secondary check further down,
                // so a failed check still aborts with no request sent.
                if (ArchivedLocators != null && ArchivedLocators.Any())
                {
                    BuildArchivedLocators(cloneConfiguration);
                }

                request.ProtectionGroup.Configuration = cloneConfiguration;

                request.ProtectionGroup.Configuration.Name = DataSetName;
                request.ProtectionGroup.Configuration.ConfigurationType = SmConfigurationType.Clone;
                request.ProtectionGroup.EnableAsupOnFailure = EnableAsupOnFailure;
                request.ProtectionGroup.EnableSysLog = EnableSysLog;

                // The switch overrides any -EmailPreference and forces Always. Otherwise a missing
                // preference becomes Never, and EnableEmail is then true exactly when the final
                // preference is not Never.
                if (EnableEmail)
                {
                    EmailPreference = SmEmailNotificationPreference.Always;
                }

                if (EmailPreference == null)
                {
                    EmailPreference = SmEmailNotificationPreference.Never;
                }
                
                request.ProtectionGroup.EmailNotificationPreference = EmailPreference;          
                request.ProtectionGroup.EnableEmail = (request.ProtectionGroup.EmailNotificationPreference != SmEmailNotificationPreference.Never);                              

                //if email parameters are present then set the email options
                if (emailParameters != null)
                {
                    request.ProtectionGroup.EmailSMTPServer = emailParameters.EmailSMTPServer;
                    request.ProtectionGroup.EmailSubject = emailParameters.EmailSubject;
                    request.ProtectionGroup.EmailTo = emailParameters.EmailTo;
                    request.ProtectionGroup.EmailFrom = emailParameters.EmailFrom;
                    request.ProtectionGroup.EmailBody = emailParameters.EmailBody;
                }

                // Without a scheduler instance the request field keeps the default from its
                // constructor.
                if (!string.IsNullOrEmpty(SchedulerInstance))
                {
                    request.ProtectionGroup.SchedulerSQLInstance = SchedulerInstance;                    
                }

                request.ProtectionGroup.CustomSnapshotFormat = CustomSnapShotFomat;
                request.ProtectionGroup.CustomText = CustomText;

                // Checks the clone configuration's mapping list, not the protection group's list,
                // so secondaries are verified for the objects that will actually be cloned.
                if (ArchivedLocators != null && ArchivedLocators.Any())
                {
                    if (!GetArchievedDetailsForResources(cloneConfiguration.CloneConfigurationApplication.Resources))
                        ThrowTerminatingError(new ErrorRecord(new Exception(SnapMgrResourceAccessor.GetString(MessageConstants.NO_SECONDARY)), string.Empty, ErrorCategory.InvalidData, this));
                }                            

               //Send request     
               response = ProxyFactory.ProtectionProxyManager.CreateProtectionGroup(request);

                 // Any non-empty message counts as a failure, even with a zero error code. The
                 // raised error passes through the catch below, is logged and rethrown, and
                 // ProcessRecord then reports it again as a terminating error.
                 if (response != null && !string.IsNullOrEmpty(response.Result._message))
                        ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
                       

            }
            catch (Exception ex)
            {
                // Logs at Error level and rethrows, so ProcessRecord still receives the exception
                // and turns it into the cmdlet's error.
                LogUtility.WriteLog(eLogLevel.Error, "AddSmCloneDataSet failed reason = " + ex.Message);
               
                throw;
            }
            // Only reached when nothing threw, so the Exit line marks a successful send.
            LogUtility.WriteLog("AddCloneDataSet Exit");
        }

        /// <summary>
        /// Gathers every non-null application object from all mappings into one SnapVault request
        /// and asks for archived details. It returns false when there are no mappings, no details
        /// come back, or any detail lists no secondaries. For example, three details where one has
        /// an empty Secondaries list give false. The loop does not stop at the first failure, but
        /// the result is the same.
        /// </summary>
        public bool GetArchievedDetailsForResources(List<SmHostResourceMapping> DsResources)
        {
            if (DsResources == null || !DsResources.Any())
            {
                return false;
            }
            bool _succeed = true;
            SmGetArchivedDetailsRequest request = new SmGetArchivedDetailsRequest(){PluginCode = SmPluginCode.SnapVault};
            // The token is attached only when one exists; with no token the request is sent
            // without a user token.
            if (PSCmdLetBase.Token != null) request.UserOperationContext.User.Token = PSCmdLetBase.Token;
            foreach (SmHostResourceMapping mapping in DsResources)
            {
                if (mapping.AppObjects != null && mapping.AppObjects.Any())
                {
                    foreach (SmObject _object in mapping.AppObjects)
                    {
                        if (_object != null)
                        {
                            request.AppObjects.Add(_object);
                        }
                    }
                }
            }
            SmGetArchivedDetailsResponse response = GetArchivedDetails(request);
            if (response == null || response.ArchivedDetails == null || !response.ArchivedDetails.Any())
            {
                _succeed = false;
            }
            else
            {
                foreach (SmArchivedDetail archivedDetail in response.ArchivedDetails)
                {
                    if (archivedDetail.Secondaries == null || archivedDetail.Secondaries.Count == 0)
                    {
                        _succeed = false;
                    }
                }
            }
            return _succeed;
        }

        /// <summary>
        /// Returns a newly constructed response rather than null when the proxy returns nothing, a
        /// null detail list or result, or a failed result. Callers therefore test ArchivedDetails
        /// instead of the returned reference.
        /// </summary>
        public SmGetArchivedDetailsResponse GetArchivedDetails(SmGetArchivedDetailsRequest request)
        {
            SmGetArchivedDetailsResponse response = SnapManager.SMSProxy.ProxyFactory.BackupProxy.GetArchivedDetails(request);
            SmGetArchivedDetailsResponse retVal = new SmGetArchivedDetailsResponse();
            
            if (response == null || response.ArchivedDetails == null   || response.Result == null)
            {
                return retVal;
            }

            if (response.Result.Failed())
            {
                return retVal;
            }
            retVal = response;
            return retVal;
        }

        /// <summary>
        /// Each hashtable must supply "Primary" and "Secondary" strings, which are parsed into
        /// snapshot locators and added as one pair per entry in input order.
        /// </summary>
        private void BuildArchivedLocators(SmCloneConfiguration cloneConfiguration)
        {
            foreach (Hashtable locator in ArchivedLocators)
            {
                SmArchivedLocator archivedLocator = new SmArchivedLocator()
                    {
                        PrimaryLocator = UtilityHelper.GetSnapshotLocator(locator.GetStringValue("Primary")),
                        SecondaryLocator = UtilityHelper.GetSnapshotLocator(locator.GetStringValue("Secondary"))
                    };
                cloneConfiguration.ArchivedLocators.Add(archivedLocator);
            }
        }

    }
}

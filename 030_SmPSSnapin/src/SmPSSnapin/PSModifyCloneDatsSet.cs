/*
 * Implements Set-SmCloneDataSet, which rebuilds a verification-type protection group with a SQL
 * clone configuration from the cmdlet parameters and sends it as one modify request through the
 * protection proxy. ProcessRecord asks ShouldProcess for confirmation, checks the name, scheduler
 * settings, Resources and Policies, and then calls ModifyDataSet. ModifyDataSet fills the instance
 * fields request and response. When archived locators are given, ModifyDataSet also builds them
 * and, through GetArchievedDetailsForResources and GetArchivedDetails, requires that every
 * selected object has secondaries before anything is sent. EndProcessing later reads
 * bShouldContinue, request and response to write either the submitted group or the failing result,
 * so it only has something to write after ProcessRecord has reached the proxy call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using SMCoreContracts;
using SnapManager.PSModule;
using SDLogUtility = SnapMgrContracts.LogUtility;
using SmLogLevel = SnapMgrContracts.eLogLevel;

namespace SmPSSnapin
{
    /// <summary>
    /// SupportsShouldProcess lets callers pass -WhatIf or -Confirm, and ProcessRecord honours them
    /// through its ShouldProcess call.
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "SmCloneDataSet",
     SupportsShouldProcess = true)]
    public class PSModifyCloneDatsSet : PSCmdLetBase
    {
        /// <summary>
        /// Variable to check whether the object is disposed
        /// </summary>
        private bool bDisposed = false;

        /// <summary>
        /// Variable to check whether the user has allowed to continue the execution of the commandlet
        /// </summary>
        private bool bShouldContinue = false;

        /// <summary>
        /// These two are fields rather than locals because ModifyDataSet fills them and
        /// EndProcessing reads them afterwards. With several pipeline records, each call replaces
        /// them, so only the last request and response are written.
        /// </summary>
        SmModifyProtectionGroupResponse response = null;
        SmModifyProtectionGroupRequest request = null;


        /// <summary>
        /// Dataset Name
        /// </summary>
        [Parameter(Position = 0, Mandatory = true, ValueFromPipeline = false,
          ValueFromPipelineByPropertyName = true, HelpMessage = "Specify the clone dataset name.")]
        [ValidateNotNullOrEmpty]
        public string DataSetName
        {
            get;
            set;
        }

        /// <summary>
        /// Description of the dataset
        /// </summary>
        [Parameter(Position = 1, Mandatory = false, ValueFromPipeline = false,
            ValueFromPipelineByPropertyName = true, HelpMessage = "Specfiy the clone description.")]
        [ValidateNotNullOrEmpty]
        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Policies to be added for the dataset
        /// </summary>
        [Parameter(Position = 2, Mandatory = false, ValueFromPipeline = false,
         ValueFromPipelineByPropertyName = true, HelpMessage = "Policies to Set.")]
        public List<string> Policies
        {
            get;
            set;
        }

        /// <summary>
        /// Instance on the cloning needs to be performed
        /// </summary>
        [Parameter(Position = 3, Mandatory = true, ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true, HelpMessage = "Specify the clone instance name.")]
        [ValidateNotNullOrEmpty]
        public string CloneToInstance
        {
            get;
            set;
        }

        /// <summary>
         /// Hash table with key value pairs.
         /// Key : eg. Instance, LUN, Aggregate, GaldaLorVserver, Controller, Volume, eg : Value : Instance1, Primary, eg : value:vol1
         /// </summary>
        [Parameter(Position = 4, Mandatory = true, ValueFromPipeline = false,
         ValueFromPipelineByPropertyName = true, HelpMessage = "Resource Names.")]
        public Hashtable[] Resources
        {
            get;
            set;
        }

        /// <summary>
        /// AutoAssignMountPoint which controls Mount Point Path
        /// </summary>
        [Parameter(Position = 5, Mandatory = false, ValueFromPipeline = false,
          ValueFromPipelineByPropertyName = true, HelpMessage = "Mount point for clone will be assigned automatically")]
        public SwitchParameter AutoAssignMountPoint
        {
            get;
            set;
        }

        /// <summary>
        /// Specifes path name at which mount point will be created
        /// </summary>
        [ValidateNotNullOrEmpty]
        [Parameter(Position = 6, Mandatory = false, ValueFromPipeline = false, 
           ValueFromPipelineByPropertyName = true, HelpMessage = "Clone will be mounted under specified mount point")]
        public string AssignMountPointUnderPath
        {
            get;
            set;
        }
        
        /// <summary>
        /// Clone Suffix.
        /// </summary>
       [Parameter(Position = 7, Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Suffix.")]
        public string Suffix
        {
            get;
            set;
        }

        /// <summary>
        /// RunAs name
        /// </summary>
        [Parameter(Position = 8, Mandatory = false, ValueFromPipeline = false,
          ValueFromPipelineByPropertyName = true, HelpMessage = "RunAs name for Scheduler")]
        public string SchedulerRunAsName
        {
            get;
            set;
        }

        /// <summary>
        /// Specifies scheduler SQL Instance
        /// </summary>
        [Parameter(Position = 9, Mandatory = false, ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true, HelpMessage = "Scheduler Instance name")]
        public string SchedulerInstance
        {
            get;
            set;
        }
        
        
        /// <summary>
        /// Hash tables with the Primary and Secondary snapshot locators.
        /// </summary>
        [Parameter(Position = 10, Mandatory = false, ValueFromPipeline = false,
         ValueFromPipelineByPropertyName = true, HelpMessage = "Archived Locators.")]
        public Hashtable[] ArchivedLocators
        {
            get;
            set;
        }

        /// <summary>
        /// Controller ASUP Option
        /// </summary>
        [Parameter(Position = 11, Mandatory = false, ValueFromPipeline = false,
          ValueFromPipelineByPropertyName = true, HelpMessage = "Enable ASUP on failure")]
        public SwitchParameter EnableAsupOnFailure
        {
            get;
            set;
        }

        /// <summary>
        /// Enable SysLog Option
        /// </summary>
        [Parameter(Position = 12, Mandatory = false, ValueFromPipeline = false,
            ValueFromPipelineByPropertyName = true, HelpMessage = "Enable syslog")]
        public SwitchParameter EnableSysLog
        {
            get;
            set;
        }

        /// <summary>
        /// Email preference dummy parameter to handle old style command using "EmailPreference" switch
        /// </summary>
        [Parameter]
        public SwitchParameter EnableEmail { get; set; }

        /// <summary>
        /// Email Option
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Select when to send emails.  Default: Never")]
        public SmEmailNotificationPreference? EmailPreference
        {
            get;
            set;
        }

        /// <summary>
        /// SMTP server
        /// </summary>
        [Parameter(Position = 14, Mandatory = false, ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true, HelpMessage = "SMTP server to use to send the email.")]
        public string EmailSMTPServer
        {
            get;
            set;
        }

        /// <summary>
        /// Email from Option
        /// </summary>
        [Parameter(Position = 15, Mandatory = false, ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true, HelpMessage = "The restore email will be sent from this address.")]
        public string EmailFrom
        {
            get;
            set;
        }

        /// <summary>
        /// Email To Option
        /// </summary>
        [Parameter(Position = 16, Mandatory = false, ValueFromPipeline = false,
            ValueFromPipelineByPropertyName = true, HelpMessage = "The restore email will be sent to this address.")]
        public string EmailTo
        {
            get;
            set;
        }

        /// <summary>
        /// Email Subject Option
        /// </summary>
        [Parameter(Position = 17, Mandatory = false, ValueFromPipeline = false,
          ValueFromPipelineByPropertyName = true, HelpMessage = "Subject line in the email.")]
        public string EmailSubject
        {
            get;
            set;
        }

        /// <summary>
        /// Email Body Option
        /// </summary>
        [Parameter(Position = 18, Mandatory = false, ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true, HelpMessage = "Email body")]
        public string EmailBody
        {
            get;
            set;
        }

        /// <summary>
        /// CutsomSnapShotFormat name
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false,
          ValueFromPipelineByPropertyName = true, HelpMessage = "Please specify format like $Dataset$Policy$HostName$CustomText")]
        public string CustomSnapShotFomat
        {
            get;
            set;
        }

        /// <summary>
        /// CutsomText name
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false,
          ValueFromPipelineByPropertyName = true, HelpMessage = "Please specify custom text for snapshot name")]
        public string CustomText
        {
            get;
            set;
        }

        /// <summary>
        /// RemoveCustomSnapShot option
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true, HelpMessage = "Remove custom snapshot")]
        public SwitchParameter RemoveCustomSnapShot
        {
            get;
            set;
        }

        /// <summary>
        /// Overriding the BeginProcessing method
        /// </summary>
        protected override void BeginProcessing()
        {
           WriteVerbose("Starting Set-SmCloneDataSet.");
            SDLogUtility.WriteLog("Starting Set-SmCloneDataSet.");
        }

        /// <summary>
        /// Overriding the ProcessRecord method
        /// </summary>
        protected override void ProcessRecord()
        {
            // The assignment inside the condition stores the answer for EndProcessing, which runs
            // whether or not ProcessRecord did any work.
            if (bShouldContinue = ShouldProcess("Set-SmCloneDataSet"))
            {
                try
                {
                    WriteVerbose("ProcessRecord Set-SmCloneDataSet - Begin");
                    base.ProcessRecord();

                    if (!String.IsNullOrEmpty(DataSetName))
                    {
                        // The name check runs before any request is built, so an exception from it
                        // ends the record through the catch below with nothing sent.
                        DataSet.IsAlphaNumeric(DataSetName);
                    }

                    // The scheduler check runs even when Policies is null. It is given the
                    // Verification policy type and the scheduler instance and RunAs values as
                    // typed.
                    DataSet.IsSQLSchedulerPolicy(Policies, SmPolicyType.Verification.ToString(),SchedulerInstance,SchedulerRunAsName);
                    // A null Resources is allowed, but an explicitly empty array (for example
                    // -Resources @()) is treated as invalid input and stops here.
                    if (Resources != null && !Resources.Any())
                    {
                        SDLogUtility.WriteLog(SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.IDS_INVALID_RESOURCES_INPUT));
                        throw new Exception(SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.IDS_INVALID_RESOURCES_INPUT));
                    }
                    if (Policies != null)
                    {
                        if (Policies.Count() > 0)
                        {
                            SmPolicyType policyType = SmPolicyType.Verification;
                            // An empty result means every policy passed. Otherwise the returned
                            // text is placed into the localized POLICY_DOES_NOT_EXISTS message.
                            string sError = PSHelper.ValidatePolicy(Policies, policyType, SmSqlBackupType.FullBackup, null);
                            if (!string.IsNullOrEmpty(sError))
                            {
                                throw new Exception(string.Format(SnapMgrCoreResource.SnapMgrResourceAccessor.GetString("POLICY_DOES_NOT_EXISTS"), sError));
                            }
                        }
                    }
                    ModifyDataSet();
                }
                catch (Exception ex)
                {
                    // All failures, including those rethrown by ModifyDataSet, are logged and
                    // raised again as one terminating error. It carries only the message text and
                    // uses the OPERATION_FAILED id.
                    SDLogUtility.WriteLog(SmLogLevel.Error, "Set-SmCloneDataSet failed reason = " + ex.Message);
                    ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
                }
                finally
                {
                    WriteVerbose("ProcessRecord Set-SmCloneDataSet - End");
                }
            }
        }

        /// <summary>
        /// Overriding the StopProcessing method
        /// </summary>
        protected override void StopProcessing()
        {
            // Runs when the pipeline is stopped; it only marks the cmdlet disposed and writes the
            // completion messages.
            Dispose();
            WriteVerbose("Completed Set-SmCloneDataSet.");
            WriteDebug("Completed Set-SmCloneDataSet.");
        }

        /// <summary>
        /// Overriding the EndProcessing method
        /// </summary>
        protected override void EndProcessing()
        {
            if (bShouldContinue)
            {
                WriteVerbose("Completed Set-SmCloneDataSet.");
                WriteDebug("Completed Set-SmCloneDataSet.");
                // Response stays null when ProcessRecord never reached the proxy call. On error
                // code 0, the cmdlet writes the group it sent (from the request), not an object
                // returned by the server. ModifyDataSet already stops on a non-empty result
                // message, so the else branch covers a nonzero code with an empty message.
                if (response != null)
                {
                    if (response.Result._errorCode == 0)
                    {
                        WriteObject(request.ProtectionGroup);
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
        /// Dispose all the resources.
        /// </summary>
        public void Dispose()
        {
            this.bDisposed = true;
        }

        private void ModifyDataSet()
        {
            try
            {
                SDLogUtility.WriteLog("ModifyDataSet Enter");
                request = new SmModifyProtectionGroupRequest();
                // The RunAs flag is needed twice: each resource conversion receives it, and it
                // decides whether the group gets an SmAuth below.
                bool isRunAs = !string.IsNullOrEmpty(SchedulerRunAsName);
                // Context values are strings tagged with a type, so the flag is stored as the text
                // of true.
                request.Context["ClientPowerShell", SnapMgrContracts.Types._bool] = true.ToString();
                request.ProtectionGroup.Name = DataSetName;
                request.ProtectionGroup.Description = Description;
                if (Resources == null)
                {
                    // With no Resources, the request carries this context flag instead of an empty
                    // mapping list.
                    request.Context["SkipResourceModification", SnapMgrContracts.Types._bool] = true.ToString();
                }
                if (Resources != null && Resources.Any())
                {
                    // First conversion of the resources, which feeds the protection group's own
                    // mapping list.
                    foreach (Hashtable item in Resources)
                    {
                        SmHostResourceMapping smHostResourceMapping = SnapMgrHelper.SmPsHostResourceHelper.AddToHostResourceMapping(item, isRunAs);
                        request.ProtectionGroup.HostResourceMaping.Add(smHostResourceMapping);
                    }
                }

                if (isRunAs)
                {
                    request.ProtectionGroup.Auth = new SmAuth() { RunAsName = SchedulerRunAsName };
                }

                // A null or empty list sets SkipPolicyModification rather than sending no
                // policies. Otherwise each name becomes an SmPolicy of Verification type.
                if (Policies == null || !Policies.Any())
                {
                    request.SkipPolicyModification = true;
                }
                else if (Policies != null)
                {
                    Policies.ForEach(policy => request.ProtectionGroup.Policies.Add(new SmPolicy() { Name = policy, PolicyType = SmPolicyType.Verification }));
                }

                request.ProtectionGroup.ProtectionGroupType = SmProtectionGroupType.VERIFICATION;
                // The two mount options exclude each other. For example, passing
                // -AutoAssignMountPoint together with -AssignMountPointUnderPath "C:\Mnt" throws
                // here, before any proxy call.
                if (((bool)AutoAssignMountPoint) && (!string.IsNullOrEmpty(AssignMountPointUnderPath)))
                {
                    throw new Exception("Please select either of the option from AutoAssignMountPoint and AssignMountPointUnderPath");
                }

                request.UserOperationContext.User.Token = PSCmdLetBase.Token;
                // The clone configuration pairs a SQL application part, naming the target
                // instance, with file-system mount settings and the suffix, copied straight from
                // the parameters.
                SmCloneConfiguration cloneConfiguration = new SmCloneConfiguration();
                SmSqlCloneConfiguration sqlcloneconfig = new SmSqlCloneConfiguration();
                cloneConfiguration.CloneConfigurationApplication = sqlcloneconfig;
                sqlcloneconfig.CloneToInstance = new SmSQLServerInstance();
                sqlcloneconfig.CloneToInstance.Name = CloneToInstance;
                cloneConfiguration.CloneConfigurationFileSystem.AutoAssignMountPoint = AutoAssignMountPoint;
                cloneConfiguration.CloneConfigurationFileSystem.AssignMountPointUnderPath = AssignMountPointUnderPath;
                cloneConfiguration.Suffix = Suffix;
                // Each hashtable is converted a second time into a separate list that becomes the
                // clone configuration's resources. This is the list that the archived-detail check
                // below inspects.
                if (Resources != null && Resources.Any())
                {
                    List<SmHostResourceMapping> cloneResources = new List<SmHostResourceMapping>();
                    foreach (Hashtable item in Resources)
                    {
                        SmHostResourceMapping smHostResourceMapping = SnapMgrHelper.SmPsHostResourceHelper.AddToHostResourceMapping(item, isRunAs);
                        cloneResources.Add(smHostResourceMapping);
                    }
                    cloneConfiguration.CloneConfigurationApplication.Resources = cloneResources;
                }

                if (ArchivedLocators != null && ArchivedLocators.Any())
                {
                    // Locators are only built when at least one hashtable was passed.
                    BuildArchivedLocators(cloneConfiguration);
                }


                request.ProtectionGroup.Configuration = cloneConfiguration;
                // The configuration takes the dataset name and the Clone type after it is attached
                // to the group.
                request.ProtectionGroup.Configuration.Name = DataSetName;
                request.ProtectionGroup.Configuration.ConfigurationType = SmConfigurationType.Clone;
                request.ProtectionGroup.EnableAsupOnFailure = EnableAsupOnFailure;
                request.ProtectionGroup.EnableSysLog = EnableSysLog;

                // Example: -EnableEmail with -EmailPreference Never still ends as OnError, and
                // EnableEmail on the group becomes true. If neither is given, EmailPreference
                // stays null and neither email field is set.
                if (EnableEmail.IsPresent)
                    EmailPreference = SmEmailNotificationPreference.OnError;

                if (EmailPreference != null)
                {
                    request.ProtectionGroup.EmailNotificationPreference = EmailPreference;
                    request.ProtectionGroup.EnableEmail = EmailPreference != SmEmailNotificationPreference.Never ? true : false;
                }

                request.ProtectionGroup.EmailSMTPServer = EmailSMTPServer;
                request.ProtectionGroup.EmailSubject = EmailSubject;
                request.ProtectionGroup.EmailTo = EmailTo;
                request.ProtectionGroup.EmailFrom = EmailFrom;
                request.ProtectionGroup.EmailBody = EmailBody;
                // The scheduler instance is only set when given, so an empty value leaves the
                // group's default untouched.
                if (!string.IsNullOrEmpty(SchedulerInstance))
                {
                    request.ProtectionGroup.SchedulerSQLInstance = SchedulerInstance;
                }
                request.ProtectionGroup.CustomSnapshotFormat=CustomSnapShotFomat;
                request.ProtectionGroup.CustomText = CustomText;
                // RemoveCustomSnapShot is checked afterwards and wins. Passing both a format and
                // -RemoveCustomSnapShot leaves IsCustomSnapshot false. With neither, the flag
                // keeps the group's default.
                if(!string.IsNullOrEmpty(CustomSnapShotFomat))
                {
                    request.ProtectionGroup.IsCustomSnapshot = true;
                }
                if ((bool)RemoveCustomSnapShot)
                {
                    request.ProtectionGroup.IsCustomSnapshot = false;
                }

                // The secondary check only runs when archived locators were given. When it fails,
                // a terminating InvalidData error with the NO_SECONDARY message stops the cmdlet
                // before the modify request goes out.
                if(ArchivedLocators!=null && ArchivedLocators.Any() && !GetArchievedDetailsForResources(cloneConfiguration.CloneConfigurationApplication.Resources))
                {
                    ThrowTerminatingError(new ErrorRecord(new Exception(SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.NO_SECONDARY)), string.Empty, ErrorCategory.InvalidData, this));
                }
                
                // The response is stored in the field so EndProcessing can choose what to write.
                response = SnapManager.SMSProxy.ProxyFactory.ProtectionProxyManager.ModifyProtectionGroup(request);

                // As in the other cmdlets, a non-empty result message counts as failure,
                // regardless of the error code.
                if(response != null && !string.IsNullOrEmpty(response.Result._message))
                {
                    ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown unchanged, so ProcessRecord's catch does
                // the reporting.
                SDLogUtility.WriteLog("EnumHostPGMembers failed reason = " + ex.Message);
                throw;
            }
            SDLogUtility.WriteLog("ModifyDataSet Exit");
        }

        /// <summary>
        /// Returns true only if the server reports archived details and every detail has at least
        /// one secondary. A null or empty resource list returns false without calling the server.
        /// All application objects from every mapping go into one SMSQL request.
        /// </summary>
        public bool GetArchievedDetailsForResources(List<SmHostResourceMapping> DsResources)
        {
            if (DsResources == null || !DsResources.Any())
                return false;

            bool isValidated = true;
            SmGetArchivedDetailsRequest request = new SmGetArchivedDetailsRequest();
            request.PluginCode = SmPluginCode.SMSQL;
            // The token is only attached when one is set; otherwise the request keeps its own
            // default.
            if (Token != null)
            {
                request.UserOperationContext.User.Token = Token;
            }
            foreach (SmHostResourceMapping hostmapping in DsResources)
            {
                // Mappings without AppObjects and null objects are skipped, so only real objects
                // are sent.
                if (hostmapping.AppObjects != null && hostmapping.AppObjects.Any())
                    foreach (SmObject pinfo in hostmapping.AppObjects)
                    {
                        if (pinfo != null)
                            request.AppObjects.Add(pinfo);
                    }
            }

            SmGetArchivedDetailsResponse response = GetArchivedDetails(request);

            // GetArchivedDetails replaces failures with an empty response, so a failed call and a
            // call with no details both end here as false.
            if (response == null || response.ArchivedDetails == null || !response.ArchivedDetails.Any())
            {
                isValidated = false;
            }
            else
            {
                // The loop does not stop early, but one miss is enough. For example, details with
                // 2 and 0 secondaries give false, as does a detail whose Secondaries list is null.
                foreach (SmArchivedDetail archivedetail in response.ArchivedDetails)
                {
                    if (archivedetail.Secondaries == null || archivedetail.Secondaries.Count == 0)
                    {
                        isValidated = false;
                    }
                }
            }

            return isValidated;
        }

        /// <summary>
        /// Never returns null. A null response, null details, a null Result or a failed Result all
        /// yield a new empty response, so callers only need to test the details list.
        /// </summary>
        public SmGetArchivedDetailsResponse GetArchivedDetails(SmGetArchivedDetailsRequest request)
        {
            SmGetArchivedDetailsResponse response = SnapManager.SMSProxy.ProxyFactory.BackupProxy.GetArchivedDetails(request);
            SmGetArchivedDetailsResponse updatedResponse = new SmGetArchivedDetailsResponse();

            if (response == null || response.ArchivedDetails == null || response.Result == null)
            {
                return updatedResponse;
            }

            if (response.Result.Failed())
            {
                return updatedResponse;
            }

            updatedResponse = response;

            return updatedResponse;
        }

        private void BuildArchivedLocators(SmCloneConfiguration cloneConfiguration)
        {
            SmArchivedLocator locator;

            // Each hashtable gives exactly one locator, appended in input order, with both
            // locators parsed through UtilityHelper.GetSnapshotLocator.
            foreach (Hashtable key in ArchivedLocators)
            {
                locator = new SmArchivedLocator();

                locator.PrimaryLocator = SnapMgrHelper.UtilityHelper.GetSnapshotLocator(SnapMgrHelper.EnumerableExtensions.GetStringValue(key, "Primary"));
                locator.SecondaryLocator = SnapMgrHelper.UtilityHelper.GetSnapshotLocator(SnapMgrHelper.EnumerableExtensions.GetStringValue(key, "Secondary"));
                cloneConfiguration.ArchivedLocators.Add(locator);
            }
        }
    }
}

/*
 * Updates an existing backup dataset from cmdlet parameters. ProcessRecord first validates the
 * dataset name, the scheduler settings, the Resources array and the named policies, and only then
 * calls ModifyDataSet. ModifyDataSet builds one modify request: it sets skip flags for the parts
 * the caller left out, copies switches only when they were given, and sends the request through
 * the protection proxy. On success it writes the request's ProtectionGroup, which is what was sent
 * rather than anything read back from the server. Every failure is logged and surfaced as one
 * terminating error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Management.Automation;
using System.Text.RegularExpressions;
using SMCoreContracts;
using SnapManager.PSModule;
using SnapManager.SMSProxy;
using SnapMgrContracts;
using SnapMgrHelper;
using SnapManager.Client.PSModule;
using System.Linq;

namespace SmPSSnapin
{
    [Cmdlet("Set", "SmBackupDataset", SupportsShouldProcess = true)]
    public class PSModifyDatsSet: PSCmdLetBase
    {
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Specify the dataset name.")]
        public String DataSetName
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Specfiy the description.")]
        public String Description
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Resource Names.")]
        public Hashtable[] Resources
        {
            get;
            set;
        }

        [Parameter(Mandatory=false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Policies to Set.")]
        public List<String> Policies
        {
            get;
            set;
        }
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Verification servers to set for dataset.")]
        public List<String> VerificationServers { get; set; }

        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "RunAs name for Scheduler")]
        public string SchedulerRunAsName
        {
            get;
            set;
        }
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Scheduler Instance name")]
        public string SchedulerInstance
        {
            get;
            set;
        }
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Please specify format like $Dataset$Policy$HostName$CustomText")]
        public string CustomSnapShotFomat
        {
            get;
            set;
        }
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Please specify custom text for snapshot name")]
        public string CustomText
        {
            get;
            set;
        }
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Enable ASUP on failure")]
        public SwitchParameter EnableAsupOnFailure
        {
            get;
            set;
        }
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Enable syslog")]
        public SwitchParameter EnableSysLog
        {
            get;
            set;
        }
        [Parameter]
        public SwitchParameter EnableEmail
        { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Select when to send emails.  Default: Never")]
        public SmEmailNotificationPreference? EmailPreference { get; set; }

        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "SMTP server to use to send the email.")]
        public string EmailSMTPServer { get; set; }

        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "The restore email will be sent from this address.")]
        public string EmailFrom { get; set; }

        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "The restore email will be sent to this address.")]
        public string EmailTo { get; set; }

        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Subject line in the email.")]
        public string EmailSubject { get; set; }

        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Email body")]
        public string EmailBody { get; set; }

        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Remove custom snapshot")]
        public SwitchParameter RemoveCustomSnapShot 
        {
            get;
            set;
        }

        protected override void ProcessRecord()
        {
            try
            {

                // The name goes to DataSet.IsAlphaNumeric only when the local pattern rejects it,
                // so a name such as "SalesDB1" skips that call and "Sales DB" (with a space)
                // reaches it. Any exception from that call lands in the catch below.
                if (!IsAlphaNumeric(DataSetName))
                {
                    DataSet.IsAlphaNumeric(DataSetName);
                }

                // The policy list, the policy type as the string form of SmPolicyType.Backup, and
                // both scheduler values are checked together before any request is built.
                DataSet.IsSQLSchedulerPolicy(Policies,
                    SmPolicyType.Backup.ToString(),
                    SchedulerInstance,
                    SchedulerRunAsName);

                // An empty array is rejected here, but a null one is allowed. Null means "leave
                // resources unchanged" in ModifyDataSet, so an empty array never reaches
                // ModifyDataSet.
                if ((Resources != null) && (!Resources.Any()))
                {
                    LogUtility.WriteLog(SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.IDS_INVALID_RESOURCES_INPUT));
                    throw new Exception(SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.IDS_INVALID_RESOURCES_INPUT));
                }

                if ((Policies != null) && (Policies.Count() > 0))
                {
                    // Validation runs only when at least one policy name was given. Any non-empty
                    // string returned is treated as failure and replaced by a fixed "policy does
                    // not exist" message, so the returned text itself is not shown to the user.
                    String errPolicy = PSHelper.ValidatePolicy(Policies, SmPolicyType.Backup, SmSqlBackupType.MigrateBackup, (IScheduledCmdLet)null);
                    if (!(String.IsNullOrEmpty(errPolicy)))
                    {
                        throw new Exception(SnapMgrCoreResource.SnapMgrResourceAccessor.GetString("POLICY_DOES_NOT_EXISTS"));
                    }
                }

                ModifyDataSet();
            }
            catch (Exception e)
            {
                // Validation errors and errors from ModifyDataSet, including the terminating error
                // it raises for a server message, all end here. They are re-raised with the
                // OPERATION_FAILED id and OpenError category, and only the message text is kept.
                LogUtility.WriteLog(eLogLevel.Error, "Modified Dataset failed reason = " + e.Message);
                ThrowTerminatingError(
                    new ErrorRecord(
                        new Exception(e.Message),
                        SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED),
                        ErrorCategory.OpenError,
                        this
                        ));
            }
        }

        /// <summary>
        /// Returns true when no character falls outside the class. An empty string therefore
        /// passes, because there is nothing to match.
        /// </summary>
        private Boolean IsAlphaNumeric(string strToCheck)
        {
            var nonAlphaNumericPattern = new Regex("[^A-Za-z0-9-_]");
            return !nonAlphaNumericPattern.IsMatch(strToCheck);
        }

        private void ModifyDataSet()
        {
            try
            {
                LogUtility.WriteLog("ModifyDataSet Enter");
                SmModifyProtectionGroupRequest request = new SmModifyProtectionGroupRequest();
                // A non-empty RunAs name marks the dataset as scheduler-based. This affects how
                // each resource hashtable is mapped and whether Auth is set below.
                bool IsSchedulerPolicy = (!string.IsNullOrEmpty(SchedulerRunAsName));
                // The ClientPowerShell context entry is set to "True" as a string, because the
                // context stores typed values as text.
                request.Context["ClientPowerShell", Types._bool] = true.ToString();
                if (Resources == null)
                {
                    // A null Resources parameter sends a flag instead of an empty mapping list, so
                    // the existing resources are left alone rather than cleared.
                    request.Context["SkipResourceModification", Types._bool] = true.ToString();
                }
                else
                {
                    if (Resources.Any())
                    {
                        foreach (Hashtable ht in Resources)
                        {
                            // Each hashtable is turned into one host-to-resource mapping by the
                            // helper, with the scheduler flag passed along.
                            SmHostResourceMapping SmHostResourceMapping = SmPsHostResourceHelper.AddToHostResourceMapping(ht, IsSchedulerPolicy);
                            request.ProtectionGroup.HostResourceMaping.Add(SmHostResourceMapping);
                        }
                    }
                }
                // The dataset name identifies which dataset to modify. Description and the custom
                // snapshot fields are sent even when null.
                request.ProtectionGroup.Name = DataSetName;
                request.ProtectionGroup.Description = Description;
                request.UserOperationContext.User.Token = PSCmdLetBase.Token;
                request.ProtectionGroup.CustomSnapshotFormat = CustomSnapShotFomat;
                request.ProtectionGroup.CustomText = CustomText;
                // Giving a format turns custom snapshot naming on. Because the
                // RemoveCustomSnapShot check runs after this one, passing both a format and
                // -RemoveCustomSnapShot sends IsCustomSnapshot = false together with the format
                // string.
                if (!(String.IsNullOrEmpty(CustomSnapShotFomat)))
                {
                    request.ProtectionGroup.IsCustomSnapshot = true;
                }
                if (RemoveCustomSnapShot)
                {
                    request.ProtectionGroup.IsCustomSnapshot = false;
                }

                if (IsSchedulerPolicy)
                {
                    request.ProtectionGroup.Auth = new SmAuth() { RunAsName = this.SchedulerRunAsName };
                }

                // When no policies are given, SkipPolicyModification is set. A list made only of
                // empty strings, such as ["", ""], adds no policies but leaves
                // SkipPolicyModification false.
                if (Policies == null || !Policies.Any())
                {
                    request.SkipPolicyModification = true;
                }
                else
                {
                    Policies.ForEach(policy => 
                    {
                        if (String.IsNullOrEmpty(policy))
                        {
                            // Empty entries are skipped inside the lambda. The return here ends
                            // only this item, not the method.
                            return;
                        }
                        request.ProtectionGroup.Policies.Add
                        (
                            new SmPolicy()
                            {
                                Name = policy
                            }
                        );
                    });
                }

				// The list is joined into one comma-separated string, for example ["srvA","srvB"]
				// gives "srvA,srvB". An empty list sends "", while null leaves the field
				// untouched.
				if (VerificationServers != null)
                {
                    request.ProtectionGroup.VerificationServer = String.Join(",", VerificationServers);
                }

                // Switches are copied only when present, so an omitted switch leaves the server
                // value unchanged. -EnableSysLog:$false is present and sends false.
                if (EnableAsupOnFailure.IsPresent)
                {
                    request.ProtectionGroup.EnableAsupOnFailure = EnableAsupOnFailure;
                }
                if (EnableSysLog.IsPresent)
                {
                    request.ProtectionGroup.EnableSysLog = EnableSysLog;
                }
                // -EnableEmail overrides any EmailPreference value with Always.
                if (EnableEmail.IsPresent)
                {
                    EmailPreference = SmEmailNotificationPreference.Always;
                }

                if(EmailPreference.HasValue)
                {
                    request.ProtectionGroup.EmailNotificationPreference = EmailPreference;
                    // EnableEmail follows from the preference: Always gives true and Never gives
                    // false. With no preference and no switch, neither field is set.
                    request.ProtectionGroup.EnableEmail = (request.ProtectionGroup.EmailNotificationPreference != SmEmailNotificationPreference.Never);
                }
                
                // Email fields are assigned even when the parameters were omitted, so null values
                // are sent for any not given.
                request.ProtectionGroup.EmailSMTPServer = EmailSMTPServer;
                request.ProtectionGroup.EmailSubject = EmailSubject;
                request.ProtectionGroup.EmailTo = EmailTo;
                request.ProtectionGroup.EmailFrom = EmailFrom;
                request.ProtectionGroup.EmailBody = EmailBody;
                if (!string.IsNullOrEmpty(SchedulerInstance))
                {
                    request.ProtectionGroup.SchedulerSQLInstance = SchedulerInstance;
                }
                SmModifyProtectionGroupResponse response = ProxyFactory.ProtectionProxyManager.ModifyProtectionGroup(request);
                // A non-empty result message counts as failure, whatever the error code. The
                // terminating error raised here passes through the catch below and then through
                // the catch in ProcessRecord.
                if(response != null && !String.IsNullOrEmpty(response.Result._message))
                {
                    ThrowTerminatingError(
                        new ErrorRecord(
                            new Exception(response.Result._message),
                            SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED),
                            ErrorCategory.OpenError,
                            this
                            ));
                }
                // The object written is the request's ProtectionGroup as built above, not data
                // returned by the server.
                WriteObject(request.ProtectionGroup);
            }
            catch (Exception e)
            {
                LogUtility.WriteLog("EnumHostPGMembers failed reason = " + e.Message);
                throw;
            }
            // This exit log line is reached only when no exception occurred.
            LogUtility.WriteLog("ModifyDataSet Exit");
        }
    }
}

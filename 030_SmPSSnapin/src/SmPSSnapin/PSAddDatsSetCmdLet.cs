/*
 * Two PowerShell cmdlets create and read protection datasets (protection groups).
 * Add-SmBackupDataset checks its inputs in ProcessRecord, then AddDataSet turns the bound
 * parameters into an SmCreateProtectionGroupRequest, sends it through
 * ProxyFactory.ProtectionProxyManager and writes the returned group. PowerShell calls
 * GetDynamicParameters during parameter binding, before ProcessRecord runs; the emailParameters
 * field it fills is how AddDataSet later receives the SMTP settings. Get-SmDataset builds an
 * SmGetProtectionGroupsRequest, and naming a dataset forces both policy and resource listing. In
 * both cmdlets any exception is logged and rethrown, and ProcessRecord turns it into a terminating
 * error that keeps only the message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Management.Automation;
using SnapMgrContracts;
using SnapManager.SMSProxy;
using SMCoreContracts;

using SnapManager.PSModule;

namespace SmPSSnapin
{
    /// <summary>
    /// <para type="description">
    /// Add protection dataset.
    /// </para>
    /// <para type="description">
    /// This cmdlet add protection dataset.
    /// </para>
    /// <para type="synopsis">Add one or more protection dataset.</para>
    /// <para type="description">This cmdlet creates a protection dataset</para>
    /// <example>
    /// <code>PS > Add-SmBackupDataset -DataSetName "PGTest"</code>
    /// <para>
    /// This command adds dataset "PGTest".
    /// </para>
    /// </example>
    /// <example>
    /// <code>PS > Add-SmBackupDataset -DataSetName "Dataset Name" -Resources $resource</code>
    /// <para>
    /// This command adds dataset "Dataset Name" with the resources mentioned in $resource
    /// </para>
    /// </example>
    /// 
    [Cmdlet(VerbsCommon.Add, "SmBackupDataset", SupportsShouldProcess = true)]
    public class PSAddDatsSet : PSCmdLetBase, IDynamicParameters
    {
        /// <summary>
        /// Mandatory, 1 to 250 characters, and also passed to DataSet.IsAlphaNumeric in
        /// ProcessRecord before any request is built.
        /// </summary>
        [ValidateNotNullOrEmpty]
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
         HelpMessage = "Specify the dataset name.")]
        [ValidateLength(1, 250)]
        public string DataSetName
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
         HelpMessage = "Specfiy the description.")]
        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Each hashtable becomes one host resource mapping through
        /// SmPsHostResourceHelper.AddToHostResourceMapping; an empty array is logged and rejected
        /// in ProcessRecord.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
        HelpMessage = "Resource Names.")]
        public Hashtable[] Resources
        {
            get;
            set;
        }

        /// <summary>
        /// Policy names; when the list has entries, PSHelper.ValidatePolicy must accept them, and
        /// each name becomes an SmPolicy carrying only its Name.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
         HelpMessage = "Policies to Set.")]
        public List<String> Policies
        {
            get;
            set;
        }

        /// <summary>
        /// A non-empty value turns scheduling on: it is passed to every resource mapping conversion
        /// and set as the group's Auth.RunAsName.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
       HelpMessage = "RunAs name for Scheduler")]
        public string SchedulerRunAsName
        {
            get;
            set;
        }

        /// <summary>
        /// Checked together with the policies in DataSet.IsSQLSchedulerPolicy, and copied to
        /// SchedulerSQLInstance only when non-empty.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
       HelpMessage = "Scheduler Instance name")]
        public string SchedulerInstance
        {
            get;
            set;
        }

        /// <summary>
        /// Joined with commas and stripped of every space, so "srv a", "srvb" is sent as
        /// "srva,srvb".
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
        HelpMessage = "Verification servers to set for dataset.")]
        public List<String> VerificationServers
        {
            get;
            set;

        }
        /// <summary>
        /// Passed to the request unchanged; this cmdlet does not check the format.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
    HelpMessage = "Please specify format like $Dataset$Policy$HostName$CustomText")]
        public string CustomSnapShotFomat
        {
            get;
            set;

        }
        /// <summary>
        /// Limited to 0 to 100 characters and passed unchanged.
        /// </summary>
        [ValidateLength(0, 100)]
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
    HelpMessage = "Please specify custom text for snapshot name")]
        public string CustomText
        {
            get;
            set;
        }
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
    HelpMessage = "Enable ASUP on failure")]
        public SwitchParameter EnableAsupOnFailure
        {
            get;
            set;

        }
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
    HelpMessage = "Enable syslog")]
        public SwitchParameter EnableSysLog
        {
            get;
            set;

        }

        /// <summary>
        /// When set, AddDataSet forces EmailPreference to Always, overriding any value given
        /// explicitly.
        /// </summary>
        [Parameter]
        public SwitchParameter EnableEmail { get; set; }

        /// <summary>
        /// Nullable so that an unset preference can be told apart; AddDataSet turns null into
        /// Never.
        /// </summary>
        [Parameter(Mandatory = false,
            HelpMessage = "Select when to send emails.  Default: Never")]
        public SmEmailNotificationPreference? EmailPreference { get; set; }

        /// <summary>
        /// Assigned only in GetDynamicParameters; it stays null when email is not requested, and
        /// then AddDataSet copies no SMTP fields.
        /// </summary>
        EmailParametersBody emailParameters;

        /// <summary>
        /// Returns a new EmailParametersBody only when email is requested; otherwise it returns the
        /// field as it stands, which is null unless an earlier call on this instance set it.
        /// </summary>
        public object GetDynamicParameters()
        {
            // For example, -EmailPreference Never without -EnableEmail exposes no email
            // parameters, while -EnableEmail or any other preference value does.
            if (EnableEmail || (EmailPreference != null && EmailPreference != SmEmailNotificationPreference.Never))
                emailParameters = new EmailParametersBody();

            return emailParameters;
        }

        /// <summary>
        /// Executes the cmdlet process body.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                // The name is mandatory and not empty, so this check always runs once binding has
                // succeeded.
                if (!string.IsNullOrEmpty(DataSetName))
                {
                    DataSet.IsAlphaNumeric(DataSetName);
                }

                // Called even when Policies is null, always with the Backup policy type.
                DataSet.IsSQLSchedulerPolicy(Policies, SmPolicyType.Backup.ToString(),
                            SchedulerInstance, SchedulerRunAsName);

                // A null array passes here, while an empty array is logged and rejected with the
                // invalid-resources message.
                if ((Resources != null) && Resources.Any() == false)
                {
                    SnapMgrContracts.LogUtility.WriteLog(SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.IDS_INVALID_RESOURCES_INPUT));
                    throw new System.Exception(SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.IDS_INVALID_RESOURCES_INPUT));
                }

                // If user has selected policy,verify policy exists
                if (Policies != null && Policies.Count() > 0)
                {
                    // Any non-empty result from ValidatePolicy is taken to mean that a named
                    // policy does not exist.
                    string policy = PSHelper.ValidatePolicy(Policies);
                    if (!string.IsNullOrEmpty(policy))
                        throw new Exception(SnapMgrCoreResource.SnapMgrResourceAccessor.GetString("POLICY_DOES_NOT_EXISTS"));
                }

                // Runs only after every check above has passed without throwing.
                AddDataSet();
            }
            catch (Exception e)
            {
                // Catches both the validation failures above and whatever AddDataSet rethrows, and
                // reports them all with category OpenError.
                SnapMgrContracts.LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Error, "Add Data Set failed reason = " + e.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(e.Message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }
        }

        /// <summary>
        /// Add the protection group.
        /// </summary>
        private void AddDataSet()
        {
            try
            {
                SnapMgrContracts.LogUtility.WriteLog("AddDataSet Enter");
                SmCreateProtectionGroupRequest request = new SmCreateProtectionGroupRequest();
                // Derived from SchedulerRunAsName alone; it drives both the mapping conversion
                // below and whether Auth is set.
                bool schedule = !string.IsNullOrEmpty(SchedulerRunAsName);


                // A null or empty Resources leaves the request with no host mappings.
                if ((Resources != null) && (Resources.Any()))
                {
                    foreach (Hashtable HostResMap in Resources)
                    {
                        SmHostResourceMapping hrMap = SnapMgrHelper.SmPsHostResourceHelper.AddToHostResourceMapping(HostResMap, schedule);
                        request.ProtectionGroup.HostResourceMaping.Add(hrMap);
                    }
                }

                request.ProtectionGroup.Name = DataSetName;
                request.ProtectionGroup.Description = Description;
                // Token comes from PSCmdLetBase and authenticates the request.
                request.UserOperationContext.User.Token = Token;
                request.ProtectionGroup.ProtectionGroupType = SmProtectionGroupType.Backup;
                request.ProtectionGroup.CustomSnapshotFormat = CustomSnapShotFomat;
                request.ProtectionGroup.CustomText = CustomText;

                if (schedule)
                {
                    request.ProtectionGroup.Auth = new SmAuth();
                    request.ProtectionGroup.Auth.RunAsName = SchedulerRunAsName;
                }

                // policy object
                if (Policies != null)
                {
                    // Duplicate names are not removed; each entry adds its own SmPolicy.
                    Policies.ForEach(policy => request.ProtectionGroup.Policies.Add(new SmPolicy() { Name = policy }));

                }

                if (VerificationServers != null)
                {
                    // Replace runs on the joined string, so spaces inside server names are removed
                    // as well.
                    request.ProtectionGroup.VerificationServer = string.Join(",", VerificationServers).Replace(" ", "");
                }
                request.ProtectionGroup.EnableAsupOnFailure = EnableAsupOnFailure;
                request.ProtectionGroup.EnableSysLog = EnableSysLog;

                // The order matters: the switch wins first, then null defaults to Never.
                // -EnableEmail with -EmailPreference Never gives Always; giving neither gives
                // Never.
                if (EnableEmail)
                    EmailPreference = SmEmailNotificationPreference.Always;

                if (EmailPreference == null)
                    EmailPreference = SmEmailNotificationPreference.Never;

                request.ProtectionGroup.EmailNotificationPreference = EmailPreference;
                // The request's EnableEmail follows from the final preference, not directly from
                // the switch.
                request.ProtectionGroup.EnableEmail = request.ProtectionGroup.EmailNotificationPreference != SmEmailNotificationPreference.Never;

                // Non-null only when GetDynamicParameters created it during binding.
                if (emailParameters != null)
                {
                    request.ProtectionGroup.EmailSMTPServer = emailParameters.EmailSMTPServer;
                    request.ProtectionGroup.EmailSubject = emailParameters.EmailSubject;
                    request.ProtectionGroup.EmailTo = emailParameters.EmailTo;
                    request.ProtectionGroup.EmailFrom = emailParameters.EmailFrom;
                    request.ProtectionGroup.EmailBody = emailParameters.EmailBody;
                }

                if (!string.IsNullOrEmpty(SchedulerInstance))
                {
                    request.ProtectionGroup.SchedulerSQLInstance = SchedulerInstance;
                }

                // A single service call creates the group with its mappings, policies and
                // settings.
                SmCreateProtectionGroupResponse response = ProxyFactory.ProtectionProxyManager.CreateProtectionGroup(request);
             
                // A non-empty Result message counts as failure, whatever else the response holds.
                if (response != null)
                {
                    // Handle Error messages
                    if (!string.IsNullOrEmpty(response.Result._message))
                    {
                        this.ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
                    }
                }

                // Writes the created group as returned by the service, not the request object.
                WriteObject(response.ProtectionGroup);
            }
            catch (Exception e)
            {
                // Logs and rethrows, so ProcessRecord's catch produces the terminating error.
                SnapMgrContracts.LogUtility.WriteLog(@"EnumHostPGMembers failed reason = " + e.Message);
                throw;
            }
            // Reached only when no exception escaped the block above.
            SnapMgrContracts.LogUtility.WriteLog("AddDataSet Exit");
        }
    }

    /// <summary>
    /// <para type="synopsis">Gets protection datsets.</para>
    /// <para type="description">This cmdlet gets a protection datasets</para>
    /// <example>
    /// <code>PS > Get-SmDataset</code>
    /// <para>
    /// This command gets all protection datasets.
    /// </para>
    /// </example>
    /// <example>
    /// <code>PS > Get-SmDataset "PGTest"</code>
    /// <para>
    /// This command gets protection dataset "PGTest".
    /// </para>
    /// </example>
    /// 
    [Cmdlet(VerbsCommon.Get, "SmDataset", ConfirmImpact = ConfirmImpact.High, SupportsShouldProcess = true, SupportsTransactions = false)]
    public class PSGetDatsSet : PSCmdLetBase
    {
        /// <summary>
        /// ProcessRecord and GetDataSet read this backing field directly instead of the property.
        /// </summary>
        private string name;

        /// <summary>
        /// Optional; a null or empty name asks the service for every dataset.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "DataSet Name")]
        public string DataSetName
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Controls whether each group's host names and application objects are written after it;
        /// it is forced on when a name is given.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
   HelpMessage = "List Resources")]
        public SwitchParameter ListResources
        {
            get;
            set;
        }

        /// <summary>
        /// Controls whether each group's policies are written after it; it is forced on when a name
        /// is given.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
   HelpMessage = "List Policies")]
        public SwitchParameter ListPolicies
        {
            get;
            set;
        }
        /// <summary>
        /// Executes the cmdlet process body.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                // Validated only when a name was given.
                if (!string.IsNullOrEmpty((name)))
                {
                    DataSet.IsAlphaNumeric(name);
                }

                GetDataSet();
            }
            catch (Exception e)
            {
                SnapMgrContracts.LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Error, "Get dataset failed reason = " + e.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(e.Message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }
        }

        /// <summary>
        /// Gets the protection datasets and writes them to the pipeline.
        /// </summary>
        private void GetDataSet()
        {
            SnapMgrContracts.LogUtility.WriteLog("In GetDataSet");
            try
            {
                SmGetProtectionGroupsRequest request = new SmGetProtectionGroupsRequest();
                request.ProtectionGroup = new SmProtectionGroup();
                request.ProtectionGroup.Name = name;
                // Overwritten in both branches below.
                request.IsGetAllHostResourceMapping = ListResources;
                // A named lookup sets both the request flags and the switch properties, so the
                // output loop writes everything. For example, Get-SmDataset "PGTest" writes the
                // group, then its policies, then each host name followed by that host's
                // application objects.
                if (!string.IsNullOrEmpty(name))
                {
                    request.IsGetAllPolicies = true;
                    ListPolicies = true;
                    ListResources = true;
                    request.IsGetAllHostResourceMapping = true;
                }
                else
                {
                    // Without a name, the service is asked only for the details the switches
                    // request.
                    request.IsGetAllPolicies = ListPolicies;
                    request.IsGetAllHostResourceMapping = ListResources;
                }
                request.UserOperationContext.User.Token = Token;
                SmGetProtectionGroupsResponse response = ProxyFactory.ProtectionProxyManager.GetProtectionGroups(request);

                if (response != null)
                {
                    // Handle Error messages
                    if (!string.IsNullOrEmpty(response.Result._message))
                    {
                        this.ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
                    }
                }
                //Output the result.

                foreach (SmProtectionGroup protectiongp in response.ProtectionGroups)
                {
                    // The group is written first, so each group's details follow it in the
                    // pipeline.
                    WriteObject(protectiongp);

                    // Uses the switch, which always matches the request flag set above.
                    if (response != null && ListPolicies)
                    {
                        foreach (SmPolicy ssPolicy in protectiongp.Policies)
                        {
                            WriteObject(ssPolicy);
                        }
                    }
                    if (response != null && ListResources)
                    {
                        foreach (var hostResourceMapping in protectiongp.HostResourceMaping)
                        {
                            // The host name is written as a plain string before its application
                            // objects, so the output mixes object types.
                            WriteObject(hostResourceMapping.HostName);
                            foreach (var appObject in hostResourceMapping.AppObjects)
                            {
                                WriteObject(appObject);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Logs and rethrows, so ProcessRecord's catch turns the failure into a terminating
                // error.
                SnapMgrContracts.LogUtility.WriteLog(@"EnumHostPGMembers failed reason = " + e.Message);
                throw;
            }
        }
    }
}

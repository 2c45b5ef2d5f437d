using System;
using System.Management.Automation;
using SnapMgrContracts;
using SnapManager.SMSProxy;
using SMCoreContracts;
using SnapMgrCoreResource;

namespace SnapManager.PSModule
{
    using System.Security;
    using SnapManager.Client.PSModule;

    /// <summary>
    /// <para type="synopsis">The New-SmBackup cmdlet adds</para>
    /// <para type="synopsis">new Backup for the database.</para>
    /// <para type="description">The New-SmBackup cmdlet creates</para>
    /// a new backup of the dataset using the given policy.
    /// <example>
    /// <command>C:\PS&gt;New-SmBackup -DatasetName [-Policy]</command>
    /// <para>Description: Creates new backup.</para>
    /// </example>
    /// </summary>
    [Cmdlet(VerbsCommon.New, "SmBackup", SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.Medium)]
    public class NewSmBackup : PSCmdLetBase, IScheduledCmdLet
    {
        #region Global Variables

        /// <summary>
        /// Starts true and is set to false only when an exception reaches the catch in
        /// ProcessRecord.
        /// </summary>
        private bool bOperationSuccess = true;

        #endregion

        #region Cmdlet parameters

        /// <summary>
        /// Gets or sets the dataset name.
        /// </summary>
        [Parameter(Position = 0, Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Name of dataset to be backed up.")]
        [Alias("ds")]
        public string DatasetName
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the policy name.
        /// </summary>
        [Parameter(Position = 1, Mandatory = true, ValueFromPipelineByPropertyName = false, HelpMessage = "The name of the policy to be used for backup.")]
        [Alias("po")]
        public string Policy
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the auth token.
        /// </summary>
        [Parameter(Position = 2, Mandatory = false, ValueFromPipelineByPropertyName = false, HelpMessage = "The name of the policy to be used for backup.")]
        [Alias("au")]
        public string Auth
        {
            get;
            set;
        }

        /// <summary>
        /// Internal switch to determine Cmdlet invocation by scheduler
        /// </summary>
        [Alias("is")]
        [Parameter(Position = 3, Mandatory = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Internal switch to determine Cmdlet invocation by scheduler.")]
        public bool IsScheduled
        {
            // Set when the scheduler starts the run. The shown code passes it on only through the
            // cmdlet instance given to PSHelper.IsValidScheduledContext.
            get;
            set;
        }
        /// <summary>
        /// Internal switch to determine the cluster host name (FQDN) for which it is
        /// scheduled
        /// </summary>
        [Alias("ics")]
       [Parameter(Position = 4, Mandatory = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Internal switch to determine the cluster host name (FQDN) for which it is scheduled.")]
        public string ClusterName
        {
            // Like the other scheduler-only parameters, this is not copied into the request here.
            // It is reachable only through this cmdlet instance.
            get;
            set;
        }

        /// <summary>
        /// Internal switch that points to the SMS Base URL.
        /// </summary>
        [Alias("url")]
        [Parameter(Position = 5, Mandatory = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Internal switch that points to the SMS Base URL.")]
        public string SMSBaseUrl
        {
            get;
            set;
        }

        /// <summary>
        /// Internal switch that indicates whether this host is part of NLB
        /// </summary>
        [Parameter(Position = 6, Mandatory = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Internal switch that indicates whether this host is part of NLB.")]
        [Alias("nlb")]
        public bool IsNLBHost
        {
            get;
            set;
        }

        /// <summary>
        /// Internal switch that indicates schedule name.
        /// </summary>
        [Parameter(Position = 7, Mandatory = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Internal switch that indicates schedule name.")]
        public string ScheduleName
        {
            // It has no alias, unlike the other scheduler parameters, so it must be given by its
            // full name.
            get;
            set;
        }

        #endregion


        #region Overrides
        /// <summary>
        /// Execution starts here.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                // The base ProcessRecord runs first, before Token is read below.
                base.ProcessRecord();
                SmCreateBackupRequest request = new SmCreateBackupRequest();
              
                request.Policy = new SmPolicy();
                request.Policy.Name = Policy;
               
                // The dataset name is sent as the protection group name. The policy is sent by
                // name only.
                request.ProtectionGroup = new SmProtectionGroup();
                request.ProtectionGroup.Name = DatasetName;
                // The session Token is used when set. Otherwise Auth is used, which lets a run
                // with no session token, such as a scheduler run, pass one explicitly.
                request.UserOperationContext.User.Token = string.IsNullOrEmpty(Token) ? Auth : Token;
                // This runs after the request is fully built, because the request is passed in. A
                // false result ends the run quietly, with no backup and no error.
                if (PSHelper.IsValidScheduledContext(this, request, request.Policy.Name, SmPolicyType.Backup) == false)
                {
                    return;
                }
                   

                    // The backup is created only after the scheduled-context check passes.
                    SmCreateBackupResponse response = ProxyFactory.BackupProxy.CreateBackup(request); 
                    // Unlike the host group cmdlets, failure here is a nonzero error code, not a
                    // non-empty message.
                    if (response != null && response.Result._errorCode != 0)
                    {
                        ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
                    }
                    // The returned Job is written so the caller can follow the backup. A null
                    // response or a null Job writes nothing.
                    if (response != null && response.Job != null)
                    {
                        WriteObject(response.Job);                        
                    }

                    
               
            }
            catch (Exception exception)
            {
                // This flag is cleared before the terminating error is thrown, so it reflects the
                // failure first.
                bOperationSuccess = false;
                // The original exception message is kept, but its stack and type are replaced by a
                // plain Exception.
                ThrowTerminatingError(new ErrorRecord(new Exception(exception.Message), "Backup failed", ErrorCategory.InvalidResult, this));
            }
           
        }
        #endregion
    }
}

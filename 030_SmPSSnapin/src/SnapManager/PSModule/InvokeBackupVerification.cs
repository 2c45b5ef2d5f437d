/*
 * Implements Invoke-SmBackupVerification, which either runs a backup verification now or schedules
 * one. ProcessRecord calls the base, then goes to ScheduleVerification when -ScheduleOnly is set,
 * or otherwise to RunVerification. ScheduleVerification attaches the verification policy, backup
 * policies and scheduler run-as name to the dataset through the protection proxy. RunVerification
 * builds a verify request, lets PSHelper.IsValidScheduledContext decide whether to proceed, sends
 * it through the verification proxy and writes the returned job. Both paths use the session token,
 * falling back to the Auth parameter when no token is set.
 */
using Microsoft.Win32;
using SMCoreContracts;
using SnapManager.SMSProxy;
using SnapMgrCoreResource;
using SnapMgrContracts;
using SnapManager.PSModule;
using System;
using System.Collections.Generic;
using System.Management;
using System.Management.Automation;
using System.Security.Principal;
using System.Text;

namespace SnapManager.PSModule
{
    #region Invoke-SmBackupVerification

    [Cmdlet(VerbsLifecycle.Invoke, "SmBackupVerification", SupportsShouldProcess = true,
        SupportsTransactions = false, ConfirmImpact = ConfirmImpact.Medium)]
    public class InvokeBackupVerification : SnapManager.PSModule.PSCmdLetBase, SnapManager.Client.PSModule.IScheduledCmdLet
    {
        /// <summary>
        /// Positions 0 and 1 let the dataset and verification policy be passed unnamed, e.g.
        /// Invoke-SmBackupVerification ds1 pol1.
        /// </summary>
        [Parameter(Position = 0, Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Name of dataset for backup verification.")]
        [Alias("ds")]
        public String DatasetName { get; set; }

        [Parameter(Position = 1, Mandatory = true, ValueFromPipelineByPropertyName = false, HelpMessage = "Policy to be used for backup verification.")]
        [Alias("po")]
        public String VerificationPolicy { get; set; }

        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Backup policies used for creating the backups.")]
        public List<String> BackupPolicies { get; set; }

        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Scheduling a verification job.")]
        public SwitchParameter ScheduleOnly { get; set; }

        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "RunAs name for Scheduler")]
        public String SchedulerRunAsName { get; set; }

        /// <summary>
        /// When set, the request carries exactly one backup entry whose primary backup has this ID.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Backup ID for backup verification.")]
        public String BackupID { get; set; }

        /// <summary>
        /// When left unset, NumBackups is sent to the server as 0.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Number of backups for backup verification.")]
        public int? NumBackups { get; set; }

        /// <summary>
        /// Used as the token only when PSCmdLetBase.Token is null or empty.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Authentication.")]
        [Alias("au")]
        public string Auth { get; set; }

        #region Internal

        /// <summary>
        /// Indicates that Cmdlet was scheduled.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Internal switch to determine Cmdlet invocation by scheduler.")]
        [Alias("is")]
        public bool IsScheduled { get; set; }

        /// <summary>
        /// Indicates that Cmdlet was scheduled for the cluster host name (FQDN)
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Internal switch to determine the cluster host name (FQDN) for which it is scheduled.")]
        [Alias("ics")]
        public string ClusterName { get; set; }

        /// <summary>
        /// Specifies/stores the SMS Base URL coming from the scheduled task
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Internal switch that points to the SMS Base URL.")]
        [Alias("url")]
        public string SMSBaseUrl { get; set; }

        /// <summary>
        /// Specifies/stores if this host is part of NLB
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Internal switch that indicates whether this host is part of NLB.")]
        [Alias("nlb")]
        public bool IsNLBHost { get; set; }

        /// <summary>
        /// Specifies the schedule name
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Internal switch that indicates schedule name.")]
        public string ScheduleName { get; set; }

        #endregion

        /// <summary>
        /// Cleared when ProcessRecord catches an exception, just before the terminating error is
        /// raised.
        /// </summary>
        bool bOperationSuccess = true;

        protected override void ProcessRecord()
        {
            try
            {
                WriteVerbose("ProcessRecord Invoke-SmBackupVerificaiton - Begin");

                base.ProcessRecord();

                if (ScheduleOnly)
                {
                    ScheduleVerification();
                }
                else
                {
                    RunVerification();
                }
            }
            catch (Exception ex)
            {
                bOperationSuccess = false;
                // Any exception, including the ones thrown for a null response or error code -1,
                // is reduced to its message under the InvalidResult category.
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), "Failed to verify a backup", ErrorCategory.InvalidResult, this));
            }
            finally
            {
                WriteVerbose("ProcessRecord Invoke-SmBackupVerificaiton - End");
            }
        }

        /// <summary>
        /// Run Backup Verification
        /// </summary>
        private void RunVerification()
        {
            #region Send request to run Backup Verification

            SmVerifyBackupRequest smVerifyBackupRequest = new SmVerifyBackupRequest();

            smVerifyBackupRequest.Policy = new SmPolicy { Name = VerificationPolicy };
            smVerifyBackupRequest.ProtectionGroup = new SmProtectionGroup { Name = DatasetName };
            // An empty session token falls back to Auth, e.g. Token "" and Auth "abc" sends "abc";
            // a non-empty token always wins.
            smVerifyBackupRequest.UserOperationContext.User.Token = string.IsNullOrEmpty(SnapManager.PSModule.PSCmdLetBase.Token) ? Auth : SnapManager.PSModule.PSCmdLetBase.Token;

            // Specify number of backups that have to be verified
            if (NumBackups != null)
            {
                smVerifyBackupRequest.NumBackups = NumBackups.Value;
            }
            else
            {
                smVerifyBackupRequest.NumBackups = 0;
            }

            //Specify the backup Policies
            smVerifyBackupRequest.BackupPolicyNames = BackupPolicies;

            // SmBackupInfo is an array kind of variable to hold multiple backup'ups. 
            // However till today, we just support single backup. 
            if (BackupID != null)
            {

                SmBackupInfo backupInfo = new SmBackupInfo();

                SmBackup primaryBackpup = new SmBackup();

                primaryBackpup.BackupId = BackupID;

                backupInfo.PrimaryBackup = primaryBackpup;

                // The list is created only when BackupID is given; otherwise Backups keeps
                // whatever the request held after construction.
                smVerifyBackupRequest.Backups = new List<SmBackupInfo>();

                smVerifyBackupRequest.Backups.Add(backupInfo);
            }

            // Runs after the request is fully built because the helper receives the request and
            // the verification policy name. A false result returns quietly, with no job written
            // and no error.
            if (!PSHelper.IsValidScheduledContext(this, smVerifyBackupRequest, smVerifyBackupRequest.Policy.Name, SmPolicyType.Verification))
            {
                return;
            }

            SmVerifyBackupResponse response = ProxyFactory.VerificationProxy.VerifyBackup(smVerifyBackupRequest);

            if (response == null)
            {
                throw new Exception("Verification proxy return null pointer.");
            }

            // Only error code -1 counts as failure here. Other codes let the job, if any, be
            // written.
            if (response.Result._errorCode == -1)
            {
                throw new Exception(response.Result._message);
            }

            if (response != null && response.Job != null)
            {
                WriteObject(response.Job);
            }

            #endregion
        }

        /// <summary>
        /// Schedule backup Verification
        /// </summary>
        private void ScheduleVerification()
        {
            // Scheduling goes through the attach-policy operation on the protection proxy, and
            // nothing is written to the pipeline on success.
            SmAttachPolicyRequest request = new SmAttachPolicyRequest();

            request.PolicyName = VerificationPolicy;
            request.ProtectionGroupName = DatasetName;
            request.BackupPolicies = BackupPolicies;
            request.RunAsName = SchedulerRunAsName;
            request.UserOperationContext.User.Token = string.IsNullOrEmpty(SnapManager.PSModule.PSCmdLetBase.Token) ? Auth : SnapManager.PSModule.PSCmdLetBase.Token;

            SmAttachPolicyResponse responseReplicateVerify = ProxyFactory.ProtectionProxyManager.AttachPolicy(request);

            // A non-empty message means failure. A null response skips this check and is thrown as
            // an exception by the test below.
            if (responseReplicateVerify != null && !string.IsNullOrEmpty(responseReplicateVerify.Result._message))
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(responseReplicateVerify.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
                return;
            }

            if (responseReplicateVerify == null)
            {
                throw new Exception("Protection proxy return null pointer.");
            }
        }
    }
    #endregion Invoke-SmBackupVerification
}

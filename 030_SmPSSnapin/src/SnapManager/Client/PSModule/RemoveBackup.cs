using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using SMCoreContracts;
using SnapManager.PSModule;
using SnapManager.Rbac;
using SnapManager.SMSProxy;
using SnapMgrContracts;
using SnapMgrCoreResource;

namespace SnapManager.Client.PSModule
{
    //This cmdlet deletes backups of the host.
    [Cmdlet(VerbsCommon.Remove, CmdletNouns.SmBackup,
        SupportsShouldProcess = true,
        SupportsTransactions = false,
        ConfirmImpact = ConfirmImpact.High)]

    public class RemoveBackup : PSCmdLetBase
    {
        #region Cmdlet Parameters

        /// <summary>
        /// Backup Names
        /// </summary>        
        [Parameter(Mandatory = false,
            ValueFromPipeline = false,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Names of the Backup")]

        public List<string> BackupNames { get; set; }

        /// <summary>
        /// Backup Ids.
        /// </summary>        
        [Parameter(Mandatory = false,
            ValueFromPipeline = false,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Id's of the Backup")]

        public List<string> BackupIds { get; set; }

        /// <summary>
        /// Remove secondary backup metadata, if present
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Remove secondary backup metadata, if present")]
        public SwitchParameter DeleteSecondaryMetadata { get; set; }

        /// <summary>
        /// Cleanup secondary backups, if any of the secondary snapshot is deleted for a particular primary snapshot.
        /// </summary>
        [Parameter(Mandatory = false,
            ValueFromPipeline = false,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Cleanup secondary backups, if any of the secondary snapshot is deleted.")]
        public SwitchParameter CleanupSecondaryBackups { get; set; }

        /// <summary>
        /// Force operation.
        /// </summary>
        [Parameter(Mandatory = false,
            ValueFromPipeline = false,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Force remove backup(s).")]
        public SwitchParameter Force
        {
            get { return force; }
            set { force = value; }
        }

        private bool force = false;

        #endregion Cmdlet Parameters

        ~RemoveBackup()
        {
            Dispose();
        }

        //A CMDLETS class must override one or more of the following BeginProcessing, ProcessRecord, and EndProcessing methods

        //Provides one-time, preprocessing functionality for cmdlets
        protected override void BeginProcessing()
        {
            WriteVerbose("Starting Remove-SmBackup.");
            LogUtility.WriteLog("Starting Remove-SmBackup.");
        }

        private bool bDisposed = false;
        private bool bShouldContinue;

        /// <summary>
        /// This function Tries to delete backups and throws an exception accordingly.
        /// If there is a issue with the data passed and success also we need to intimate.
        /// </summary>
        protected override void ProcessRecord()
        {
            ShouldProcessReason reason = ShouldProcessReason.None;
            string target = this.MyInvocation.MyCommand.Name;
            string action = SnapMgrResourceAccessor.GetString(MessageConstants.IDS_REMOVE_BACKUP_CONFIRM);
            string message = action;

            // With ConfirmImpact High this prompts by default. The result is kept in
            // bShouldContinue because EndProcessing only writes the response when it is true.
            bShouldContinue = ShouldProcess(message, action ?? "", CmdletName, out reason);

            if (bShouldContinue)
            {
                try
                {
                    WriteVerbose("ProcessRecord RemoveBackup - Begin");
                    base.ProcessRecord();
                    // With CleanupSecondaryBackups set, the name and ID checks are skipped, so the
                    // request may carry an empty backup list.
                    if (!CleanupSecondaryBackups)
                    {
                        // At least one of BackupNames or BackupIds must be non-empty.
                        if (BackupNames == null || (BackupNames != null && BackupNames.Count <= 0))
                        {
                            if (BackupIds == null || (BackupIds != null && BackupIds.Count <= 0))
                            {
                                throw new Exception(SnapMgrResourceAccessor.GetString("BACKUP_ID_NAME_SPECIFY"));
                            }
                        }
                        // Names and IDs together are rejected.
                        if (BackupNames != null && BackupNames.Count > 0 && BackupIds != null && BackupIds.Count > 0)
                        {
                            throw new Exception(SnapMgrResourceAccessor.GetString("BACKUP_ID_OR_NAME"));
                        }
                    }
                    var request = new SmDeleteBackupsRequest
                    {
                        DeleteSecondaryMetadata = DeleteSecondaryMetadata,
                        CleanupSecondaryBackups = CleanupSecondaryBackups
                    };
                    List<SmBackup> backupList = new List<SmBackup>();
                    SmBackup backup;
                    // Names win over IDs. The ID branch is reached only when no names were given.
                    if (BackupNames != null && BackupNames.Count > 0)
                    {
                        foreach (string name in this.BackupNames)
                        {
                            backup = new SmBackup();
                            // Names are trimmed, but IDs are passed exactly as supplied.
                            backup.BackupName = name.Trim();
                            backupList.Add(backup);
                        }
                    }
                    else if (BackupIds != null && BackupIds.Count > 0)
                    {
                        SmBackup suppliedBackup;
                        foreach (string Id in this.BackupIds)
                        {
                            suppliedBackup = new SmBackup();
                            suppliedBackup.BackupId = Id;
                            backupList.Add(suppliedBackup);
                        }
                    }
                    SmDeleteBackupsRequest backupDeleteRequest = request;
                    backupDeleteRequest.Backups = backupList;
                    var backupproxy = ProxyFactory.BackupProxy;
                    // Every request carries the shared static token from PSCmdLetBase.
                    backupDeleteRequest.UserOperationContext.User.Token = PSCmdLetBase.Token;
                    response = backupproxy.DeleteBackup(backupDeleteRequest);

                    // A failure is reported only when the error code is non-zero and a message is
                    // present. A non-zero code with an empty message passes as success.
                    if ((response != null) && (!string.IsNullOrEmpty(response.Result._message)) && (response.Result._errorCode != 0))
                        ThrowTerminatingError(new ErrorRecord(
                            new Exception(response.Result._message),
                            SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED),
                            ErrorCategory.OpenError, this));
                }
                catch (Exception ex)
                {
                    // Validation and service exceptions are rewrapped with only their message, so
                    // the original type and stack trace are dropped.
                    ThrowTerminatingError(new ErrorRecord(
                          new Exception(ex.Message),
                          "Remove Backup failed",
                          ErrorCategory.InvalidResult, this));
                }
                finally
                {
                    WriteVerbose("ProcessRecord RemoveBackup - End");
                }
            }
            else
            {
                // A declined prompt is logged with its reason instead of being raised as an error.
                WriteDebug(string.Format("Should process returned false for reason: {0}", reason));
                LogUtility.WriteLog(string.Format("Should process returned false for reason: {0}", reason));
            }
        }

        //Provides functionality that is called when a request to stop processing is made,
        //for example when CTRL + C is pressed
        protected override void StopProcessing()
        {
            Dispose();
            WriteVerbose("Completed Remove-SmBackup.");
            WriteDebug("Completed Remove-SmBackup.");
        }

        //Provides functionality that is called when all pipeline objects have been processed
        //or StopProcessing is called
        protected override void EndProcessing()
        {
            // Output is written once here, not per record.
            if (bShouldContinue == true)
            {
                WriteVerbose("Completed Remove-SmBackup.");
                WriteDebug("Completed Remove-SmBackup.");
                if (response != null)
                    WriteObject(response);
                Dispose();
            }
        }

        /// <summary>
        /// The response is held across ProcessRecord calls so EndProcessing can write it. With
        /// several pipeline records, each call overwrites it and only the last response is output.
        /// </summary>
        private SmDeleteBackupsResponse response = null;

        //This method releases the resources being held in memory
        public void Dispose()
        {
            // Only the flag is set. Nothing else is released here, so the finalizer and
            // StopProcessing have no further effect.
            bDisposed = true;
        }
    }
}

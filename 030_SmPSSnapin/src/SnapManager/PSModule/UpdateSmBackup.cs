/*
 * Implements the Update-SmBackup cmdlet, which sends a new access path, datastore name and RDM
 * file name for an existing backup to the backup proxy and writes the response to the pipeline.
 * ProcessRecord first requires a backup id or name. It then asks ShouldProcess for confirmation;
 * because ConfirmImpact is High, the default confirm preference prompts. Next it builds an
 * SmUpdateBackupRequest carrying the shared PSCmdLetBase.Token and calls
 * ProxyFactory.BackupProxy.UpdateBackup. A nonzero result code becomes a terminating error.
 */
using System;
using System.Text;
using System.Management.Automation;
using Microsoft.Win32;
using GaldaLor.SnapManager;
using SnapManager.SMSProxy;
using SMCoreContracts;
using SnapMgrCoreResource;
using SnapMgrContracts;

namespace SnapManager.PSModule
{
    [Cmdlet(VerbsData.Update, "SmBackup", SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.High)]
    public class UpdateSmBackup : PSCmdLetBase
    {
        #region Parameters
        /// <summary>
        /// Only a positive value counts as given; zero, the default, means no id was supplied.
        /// </summary>
        [Parameter(Position = 0, Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Id of an existing backup.")]
        public long BackupId { get; set; }

        [Parameter(Position = 1, Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Name of an existing backup.")]
        public string BackupName { get; set; } 

        /// <summary>
        /// The three location parameters are mandatory, and ValidateNotNullOrEmpty rejects empty
        /// strings before ProcessRecord runs.
        /// </summary>
        [Parameter(Position = 2, Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Drive Letter or Mount point of the RDM disk.")]
        [ValidateNotNullOrEmpty]
        public string AccessPath { get; set; }

        [Parameter(Position = 3, Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Name of the DataStore where the RDM file resides at the time of backup.")]
        [ValidateNotNullOrEmpty]
        public string DataStoreName { get; set; }

        [Parameter(Position = 4, Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Name of the Raw Device Mapping file.")]
        [ValidateNotNullOrEmpty]
        public string RdmFileName { get; set; }

        #endregion
        #region CmdLetMethods

        protected override void ProcessRecord()
        {
            try
            {
                base.ProcessRecord();

                // At least one identifier is needed. For example, BackupId 0 with BackupName "  "
                // fails here, while BackupId 7 with no name passes.
                if (string.IsNullOrWhiteSpace(BackupName) && this.BackupId <= 0)
                {
                    ThrowTerminatingError(new ErrorRecord(new Exception(SnapMgrResourceAccessor.GetString("BACKUP_ID_NAME_SPECIFY")),
                    SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.InvalidArgument, this));
                }

                string message = SnapMgrResourceAccessor.GetString(MessageConstants.IDS_UPDATE_BACKUP_CONFIRM);
                ShouldProcessReason reason;
                // Returns false when the user declines the prompt or -WhatIf is used, and reports
                // why in reason.
                if (ShouldProcess(message, message, this.CmdletName, out reason))
                {
                    SmUpdateBackupRequest update = new SmUpdateBackupRequest();
                    // The id and the name are independent, so both are sent when both are
                    // supplied.
                    if (this.BackupId > 0)
                    {
                        // The request holds the id as a string, so 42 becomes "42".
                        update.Backup.BackupId = this.BackupId.ToString();
                    }
                    if (!string.IsNullOrEmpty(this.BackupName))
                    {
                        update.Backup.BackupName = this.BackupName;
                    }
                    update.AccessPath = this.AccessPath;
                    update.RdmFileName = this.RdmFileName;
                    update.DataStoreName = this.DataStoreName;
                    update.UserOperationContext.User.Token = PSCmdLetBase.Token;
                    SmUpdateBackupResponse res = ProxyFactory.BackupProxy.UpdateBackup(update);

                    // A null response writes nothing and raises no error.
                    if (res != null)
                    {
                        // A nonzero code ends the cmdlet, passing on the server's message.
                        if (res.Result._errorCode != 0)
                        {
                            this.ThrowTerminatingError(new ErrorRecord(new Exception(res.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
                        }
                        this.WriteObject(res);
                    }
                }
                else
                {
                    // When declined, the reason goes to the debug stream and the log, and no
                    // request is sent.
                    WriteDebug(string.Format("Should process returned false for reason: {0}", reason));
                    LogUtility.WriteLog(string.Format("Should process returned false for reason: {0}", reason));
                    return;
                }

            }
            catch (Exception exception)
            {
                // Only the message of the caught exception is kept; its type and stack trace are
                // dropped.
                ThrowTerminatingError(new ErrorRecord(new Exception(exception.Message), "Backup failed", ErrorCategory.InvalidResult, this));
            }
        }

        #endregion
    }
}

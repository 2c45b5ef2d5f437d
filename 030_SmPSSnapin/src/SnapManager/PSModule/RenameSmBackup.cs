/*
 * Renames an existing backup, together with its snapshot, through BackupProxy.UpdateBackup. The
 * request carries the old name in a backup object and the new name separately. For the VSC plugin
 * the backup object is a Vsc_Backup, otherwise a plain SmBackup. A non-zero result error code, or
 * any exception, ends the command with a terminating error that has the fixed ID "Backup failed".
 */
using System;
using System.Management.Automation;
using SnapManager.PSModule;
using SMCoreContracts;
using SnapMgrContracts;
using SnapManager.SMSProxy;
using SnapMgrCoreResource;


namespace SnapManager.PSModule
{
   /// <summary>
    /// This Cmdlet will enable backup administrators to rename existing backup
    /// </summary>

    [Cmdlet("Rename", "SmBackup", SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.Medium)]
    public class RenameSmBackup : PSCmdLetBase
    {
        /// <summary>
        /// Set to false in the catch block when the rename fails.
        /// </summary>
        bool bOperationSuccess = true;
        /// <summary>
        /// Backup Name
        /// </summary>
        [Alias(new string[] { "bn" })]
        [Parameter(Position = 0, Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Name of the backup existing backup.")]
        public string BackupName
        {
            get;
            set;
        }

        /// <summary>
        /// Sent as the request's NewBackupName. The backup object keeps the current name.
        /// </summary>
        [Alias(new string[] { "nbn" })]
        [Parameter(Position = 1, Mandatory = true, ValueFromPipelineByPropertyName = false, HelpMessage = "The name of the policy to be used for backup.")]
        public string NewBackupName
        {
            get;
            set;
        }

        /// <summary>
        /// Only the three listed strings are accepted. The SmCode chooses the backup object type
        /// sent to the service.
        /// </summary>
        [Alias(new string[] { "pt" })]
        [Parameter(Position = 2, Mandatory = true , ValueFromPipelineByPropertyName = false, HelpMessage = "The name of the policy to be used for backup.")]
        [ValidateSet(new string[] { "MSFT_SQL", "VSC","SCW" })]
        public PluginCode PluginType
        {
            get;
            set;
        }

        protected override void ProcessRecord()
        {
            try
            {
                base.ProcessRecord();
                SmUpdateBackupRequest request = new SmUpdateBackupRequest();
                SmUpdateBackupResponse response = null;

                SmBackup backup = new SmBackup();
                request.NewBackupName = NewBackupName;
                // Always true, so every rename also asks for the snapshot to be renamed.
                request.RenameSnapShot = true;

                // For example, -pt VSC sends a Vsc_Backup, while -pt MSFT_SQL or SCW sends the
                // SmBackup created above.
                if (PluginType.SmCode == SmPluginCode.VSC)
                {
                    backup = new Vsc_Backup();
                    backup.BackupName = BackupName;
                }

                // Sets the name for both paths, so the non-VSC backup also carries it.
                backup.BackupName = BackupName;
                request.UserOperationContext.User.Token = Token;
                request.Backup = backup;
                response = ProxyFactory.BackupProxy.UpdateBackup(request);
                // Failure here is judged by the error code, not by the message.
                if (response != null && response.Result._errorCode != 0)
                {
                    ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
                }
            }
            catch (Exception ex)
            {
                bOperationSuccess = false;
                // Failures from the error-code check above are caught here as well. They keep
                // their message but get the fixed ID and the InvalidResult category.
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), "Backup failed", ErrorCategory.InvalidResult, this));
            }
        }
    }
}

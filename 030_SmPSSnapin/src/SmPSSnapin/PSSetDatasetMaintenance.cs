/*
 * Switches one dataset into or out of maintenance through the protection proxy. ProcessRecord
 * wraps SetDatasetMaintenanceMode, so any exception is logged and raised again as a terminating
 * error. That method attaches the caller's Token and asks for confirmation only when the target
 * status is UnderMaintenance. It then sends DatasetName and MaintenanceStatus, and a non-empty
 * result message from the server becomes a terminating error.
 */
namespace SmPSSnapin
{
    using SMCoreContracts;
    using SnapManager.PSModule;
    using SnapManager.SMSProxy;
    using System;
    using System.Management.Automation;
    using SmCore = SMCoreContracts;
    using Contracts = SnapMgrContracts;

    /// <summary>
    /// This commandlet used to set the maintenance mode of a dataset.
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "SmDatasetMaintenance", SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.High, SupportsTransactions = false)]
    public class PSSetDatasetMaintenance : PSCmdLetBase
    {
        #region Cmdlet Parameters

        /// <summary>
        /// Backing field for DatasetName; SetDatasetMaintenanceMode reads this field directly
        /// rather than the property.
        /// </summary>
        private string datasetName;
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "DatasetName")]
        public string DatasetName { get { return datasetName; } set { datasetName = value; } }

        /// <summary>
        /// Only the UnderMaintenance value triggers the confirmation step; any other value goes
        /// straight to the server.
        /// </summary>
        [Parameter(Position = 1, Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "MaintenanceStatus")]
        public SmMaintenanceStatus MaintenanceStatus { get; set; }
        #endregion

        #region cmdlet Record Processing Method

        /// <summary>
        /// Every exception from SetDatasetMaintenanceMode ends here as one terminating error that
        /// carries the original message, the OPERATION_FAILED resource string as error id and the
        /// OpenError category.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                string methodName = MyInvocation.MyCommand.Name;

                WriteDebug(string.Format("Starting process", methodName));
                SetDatasetMaintenanceMode();
                WriteDebug(string.Format("Process ended successfully", methodName));
            }
            catch (Exception ex)
            {
                Contracts.LogUtility.WriteLog("SetDatasetMaintenanceMode failed reason = " + ex.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }
        }
        #endregion

        private void SetDatasetMaintenanceMode()
        {
            Contracts.LogUtility.WriteLog("SetDatasetMaintenanceMode Start");
            var request = new SmSetDatasetMaintenanceModeRequest();
            request.UserOperationContext.User.Token = Token;

            // Only entering maintenance is confirmed. Because the cmdlet declares ConfirmImpact
            // High, PowerShell normally prompts here unless the caller passes -Confirm:$false.
            if (MaintenanceStatus == SmMaintenanceStatus.UnderMaintenance)
            {
                string commandletName = MyInvocation.MyCommand.Name;
                WriteDebug(string.Format("Proceeding with {0} before setting", commandletName));
                Contracts.LogUtility.WriteLog(string.Format("Proceeding with {0} before setting", commandletName));

                ShouldProcessReason reason = ShouldProcessReason.None;
                string caption = SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.IDS_CMDLET_SET_MAINTENANCE_MODE);
                // A false result, from -WhatIf or a declined prompt, returns before anything is
                // sent. The reason is WhatIf in the first case and None otherwise.
                if (!ShouldProcess(caption, caption ?? "", commandletName, out reason))
                {
                    WriteDebug(string.Format("Should process returned false for reason: {0}", reason));
                    SnapMgrContracts.LogUtility.WriteLog(string.Format("Should process returned false for reason: {0}", reason));
                    return;
                }
            }
            // The dataset name travels as the request's ProtectionGroupName.
            request.ProtectionGroupName = datasetName;
            request.MaintenanceStatus = MaintenanceStatus;
            SmCore.SmSetDatasetMaintenanceModeResponse response = ProxyFactory.ProtectionProxyManager.SetDatasetMaintenanceMode(request);
            // Failure is judged only by a non-empty result message; a null response is treated as
            // success, and the exit log still runs.
            if (response != null && !String.IsNullOrEmpty(response.Result._message))
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }
            Contracts.LogUtility.WriteLog("SetDatasetMaintenanceMode Exit");
        }
    }
}

/*
 * Puts a set of hosts into or out of maintenance through the host proxy and writes back the hosts
 * the server returns. ProcessRecord delegates to SetMaintenanceMode and turns any exception into a
 * terminating error after logging it at Error level. SetMaintenanceMode attaches the caller's
 * Token and asks for confirmation only when the target status is UnderMaintenance. It adds one
 * SmHost per given name and sends the request. A non-empty result message is a failure; otherwise
 * each returned SmHost goes to the pipeline.
 */
namespace SmPSSnapin
{
    using SMCoreContracts;
    using SnapManager.PSModule;
    using SnapManager.SMSProxy;
    using System;
    using System.Collections.Generic;
    using System.Management.Automation;
    using SmCore = SMCoreContracts;
    using Contracts = SnapMgrContracts;

    /// <summary>
    /// This commandlet used to set the maintenance mode of hosts or computers.
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "SmMaintenanceMode", SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.High, SupportsTransactions = false)]
    public class PSsetMaintenancemode : PSCmdLetBase
    {
        #region Cmdlet Parameters

        /// <summary>
        /// Backing field for HostNames; SetMaintenanceMode iterates this field, and a null or empty
        /// list adds no hosts to the request.
        /// </summary>
        private List<string> hostNames;
        [Parameter(Position = 0, Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the computer or host to delete.")]
        public List<string> HostNames { get { return hostNames; } set { hostNames = value; } }

        /// <summary>
        /// Only UnderMaintenance triggers the ShouldProcess confirmation; other values are sent
        /// without asking.
        /// </summary>
        [Parameter(Position = 1, Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "MaintenanceStatus")]
        public SmMaintenanceStatus MaintenanceStatus { get; set; }
        #endregion

        #region cmdlet Record Processing Method

        /// <summary>
        /// Catches every exception from SetMaintenanceMode, including those raised by the proxy
        /// call. Each is reported as a terminating error with the OPERATION_FAILED resource string
        /// and the OpenError category.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                string methodName = MyInvocation.MyCommand.Name;

                WriteDebug(string.Format("Starting process", methodName));
                SetMaintenanceMode();
                WriteDebug(string.Format("Process ended successfully", methodName));
            }
            catch (Exception ex)
            {
                Contracts.LogUtility.WriteLog(Contracts.eLogLevel.Error, "SetMaintenanceMode failed reason = " + ex.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }
        }
        #endregion

        private void SetMaintenanceMode()
        {
            Contracts.LogUtility.WriteLog("SetMaintenanceMode Start");
            var request = new SmSetMaintenanceModeRequest();
            request.UserOperationContext.User.Token = Token;

            if (MaintenanceStatus == SmMaintenanceStatus.UnderMaintenance)
            {
                string commandletName = MyInvocation.MyCommand.Name;
                WriteDebug(string.Format("Proceeding with {0} before deletion", commandletName));
                SnapMgrContracts.LogUtility.WriteLog(string.Format("Proceeding with {0} before deletion", commandletName));

                ShouldProcessReason reason = ShouldProcessReason.None;
                string caption = SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.IDS_CMDLET_SET_MAINTENANCE_MODE);
                // With -WhatIf or a declined prompt this returns before the request is filled or
                // sent, so no host changes state.
                if (!ShouldProcess(caption, caption ?? "", commandletName, out reason))
                {
                    WriteDebug(string.Format("Should process returned false for reason: {0}", reason));
                    SnapMgrContracts.LogUtility.WriteLog(string.Format("Should process returned false for reason: {0}", reason));
                    return;
                }
            }
            if (hostNames != null && hostNames.Count > 0)
            {
                // Each name becomes a fresh SmHost with only HostName set. For names a and b the
                // request gains two entries in that order, and duplicates are kept.
                foreach (string hostName in hostNames)
                {
                    SmCore.SmHost host = new SmCore.SmHost();
                    host.HostName = hostName;
                    request.ManagedHosts.Add(host);
                }
            }
            request.MaintenanceStatus = MaintenanceStatus;
            SmSetMaintenanceModeResponse response = SnapManager.SMSProxy.ProxyFactory.HostProxyManager.SetMaintenanceMode(request);
            // A non-empty result message means failure and stops the cmdlet before any host is
            // written.
            if (response != null && !String.IsNullOrEmpty(response.Result._message))
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }
            // Returned hosts are written one by one, so callers receive individual SmHost objects
            // on the pipeline rather than one list.
            if (response != null && response.ManagedHosts != null && response.ManagedHosts.Count > 0)
            {
                foreach (SmCore.SmHost host in response.ManagedHosts)
                {
                    WriteObject(host);
                }
            }
            SnapMgrContracts.LogUtility.WriteLog("SetMaintenanceMode Exit");
        }
    }
}

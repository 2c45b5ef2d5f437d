using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Text;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrCoreResource;
using SnapManager.SMSProxy;
using SnapManager.PSModule;

namespace SmPSSnapin
{
    /// <summary>
    ///<para type="description">The Remove-SmHost command removes registered hosts from the SnapManager repository. For more information about host names, see Add-SmHost help file.</para>
    /// <code>PS Cmd:> Remove-SmHost -HostNames host2 -Verbose</code>
    /// <para>Removes a single host from the SnapManager repository.</para>
    /// <para type="link" uri="(Get-SmHost)">Get-SmHost</para>
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, "SmHost", SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.High, SupportsTransactions = false)]
    public class SmRemoveHost : PSCmdLetBase
    {
        #region Command Parameters

        /// <summary>
        /// Backing field for HostNames; both names refer to the same list.
        /// </summary>
        List<string> hostNames;

        /// <summary>
        /// <para type="description">The HostNames parameter specifies a list of hosts that you want to remove from the SnapManager repository.You cannot specify short host names. Specify a comma-separated list to remove multiple hosts from the repository.Execute Get-SmHost -HostType to get the host names. .Also for a multi-site VMware vCenter, you need to add the IP address to the Hostnames parameter.VMware vCenter is a multi-site if it is addded and configured with SnapDrive under multiple hostnames (i.e, fully qualified domain name and IP address)</para>
        /// </summary>
        [Parameter(Position = 0, Mandatory = true, ValueFromPipeline = false,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Name of the computer or host to delete.")]
        public List<string> HostNames
        {
            get { return hostNames; }
            set { hostNames = value; }
        }

        /// <summary>
        /// <para type="description">The -Force switch enables all resources and the host to be removed from the SnapManager repository even if they were not placed there by the discovery process.</para>
        /// </summary>
        [Parameter(Position = 1, Mandatory = false, ValueFromPipeline = false,
          ValueFromPipelineByPropertyName = true,
          HelpMessage = "Force removal of discovered SQL resources and host.")]
        public SwitchParameter Force { get; set; }
        #endregion Command Parameters

        #region Process
        protected override void ProcessRecord()
        {
            try
            {
                //Build Confirmation message here.
                string actionName = MyInvocation.MyCommand.Name;

                // The same progress line goes both to the debug stream and to the log.
                WriteDebug(string.Format("Proceeding with {0} before deletion", actionName));
                LogUtility.WriteLog(string.Format("Proceeding with {0} before deletion", actionName));

                ShouldProcessReason shouldProcessReason = ShouldProcessReason.None;

                string getMachineProcess = SnapMgrResourceAccessor.GetString(MessageConstants.IDS_CMDLET_HOST_REMOVE);

                // Declared with a high confirm impact, so the user is prompted unless confirmation
                // is suppressed; declining or -WhatIf returns without contacting the service.
                if (!ShouldProcess(Properties.Resources.PSTargetRemove, getMachineProcess,
                    actionName, out shouldProcessReason))
                {
                    WriteDebug(string.Format("Should process returned false for reason: {0}",
                        shouldProcessReason));

                    LogUtility.WriteLog(string.Format("Should process returned false for reason: {0}",
                        shouldProcessReason));
                    return;
                }

                RemoveHost();

                WriteDebug(string.Format("Done with {0} deletion", actionName));
                LogUtility.WriteLog(string.Format("Done with {0} deletion", actionName));
            }
            catch (Exception ex)
            {
                // Any failure is logged and rethrown as a single terminating error that keeps only
                // the message text.
                LogUtility.WriteLog(eLogLevel.Error, "Remove Host failed reason = " + ex.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));

            }
        }
        /// <summary>
        /// Removes the host.
        /// </summary>
        private void RemoveHost()
        {
            SmUnRegisterHostsRequest smUnRegisterHostsRequest = new SmUnRegisterHostsRequest();

            // A null or empty host list sends a request with no hosts.
            if (HostNames != null && hostNames.Count > 0)
            {
                SmHost smhost;
                for (int hostIndex = 0; hostIndex < HostNames.Count; hostIndex++)
                {
                    smhost = new SmHost();
                    smhost.HostName = HostNames[hostIndex];
                    // Names are sent exactly as given and in input order, with no trimming or
                    // removal of duplicates.
                    smUnRegisterHostsRequest.HostInfo.Hosts.Add(smhost);
                }
            }
            // Force is set only when the switch is present; otherwise the request keeps its
            // default.
            if (Force)
            {
                smUnRegisterHostsRequest.Force = Force;
            }
            smUnRegisterHostsRequest.UserOperationContext.User.Token = PSCmdLetBase.Token;
            SmUnRegisterHostsResponse response = ProxyFactory.HostProxyManager.UnRegisterHosts(smUnRegisterHostsRequest);
            // A non-empty result message from the service is treated as failure and ends the
            // command.
            if (response != null && (!string.IsNullOrEmpty(response.Result._message)))
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }
            LogUtility.WriteLog("GetHosts Exit");
        }
        #endregion Methods
    }
}

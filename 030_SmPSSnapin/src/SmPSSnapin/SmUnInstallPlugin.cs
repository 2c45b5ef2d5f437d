/*
 * Implements Uninstall-SmPlugin: after confirmation it sends one uninstall request covering the
 * given hosts and, unless the code is All, one plug-in code. ProcessRecord picks a confirmation
 * message based on the plug-in code, and ShouldProcess can stop the run before the server is
 * called. UnInstallPlugin builds the request, attaches the session token and sends it through
 * ProxyFactory.PluginProxy. A non-empty result message, or any exception, ends the command with a
 * terminating error that carries the OPERATION_FAILED id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SMCoreContracts;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using SnapMgrContracts;
using SnapManager.SMSProxy;
using SnapManager.PSModule;

namespace SmPSSnapin
{
    /// <summary>
    /// <para type="synopsis">Uninstalls plug-ins from hosts.</para>
    /// <para type="description">Uninstalls plug-ins from SnapManager host. When all plug-ins are removed from a host then the host entry is removed from SnapManager database.</para>
    /// </summary>
    [Cmdlet("Uninstall", "SmPlugin", SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.High, SupportsTransactions = false)]
    public class SmUnInstallPlugin : SnapManager.PSModule.PSCmdLetBase
    {
        /// <summary>
        /// Backing store for HostNames; UnInstallPlugin reads it under both names, so both always
        /// refer to the same list.
        /// </summary>
        private List<string> hostNames;

        /// <summary>
        /// <para type="description"> Host Name </para>
        /// </summary>
        [Parameter(Position = 0, Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the computer or host to delete.")]
        public List<string> HostNames
        {
            set
            {
                hostNames = value;
            }
            get
            {
                return hostNames;
            }
        }


        /// <summary>
        /// <para type="description"> Plugin code </para>
        /// </summary>
        [Parameter(Position = 1, Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Plug-in Code.")]
        [ValidateSet("MSFT_SQL", "VSC", "SCW")]
        public SnapManager.PSModule.PluginCode PluginCode
        {
            get;
            set;
        }

        /// <summary>
        /// Processes the record.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                ////Get the name of this CmdLet
                string methodName = MyInvocation.MyCommand.Name;

                WriteDebug(string.Format("Proceeding with {0} before uninstall", methodName));
                LogUtility.WriteLog(string.Format("Proceeding with {0} before uninstall", methodName));

                ShouldProcessReason shouldProcessReason;
                string targetMsg;
                // The All code selects a message with no placeholder; any other code is formatted
                // into the single-plug-in message through its ToString text.
                if (PluginCode.SmCode == SmPluginCode.All)
                {
                    targetMsg = SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.IDS_CMDLET_ALL_PLUGIN_REMOVE);
                }
                else
                {
                    targetMsg = String.Format(SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.IDS_CMDLET_PLUGIN_REMOVE), PluginCode.ToString());
                }
                // Because ConfirmImpact is High, this prompts under the default
                // $ConfirmPreference; with -WhatIf it returns false with the reason WhatIf, and
                // the command logs that and exits without contacting the server.
                if (!ShouldProcess(targetMsg, targetMsg, methodName, out shouldProcessReason))
                {
                    WriteDebug(String.Format("Should process returned false for reason: {0}", shouldProcessReason));
                    LogUtility.WriteLog(String.Format("Should process returned false for reason: {0}", shouldProcessReason));
                    return;  
                }

                // Reached only after confirmation, so no request is sent for a declined or WhatIf
                // run.
                UnInstallPlugin();

                WriteDebug(string.Format("Done with {0} uninstall", methodName));
                LogUtility.WriteLog(string.Format("Done with {0} uninstall", methodName));
            }
            catch (Exception ex)
            {
                // A terminating error raised inside UnInstallPlugin is also caught here, logged at
                // Error level and raised again as a new terminating error built from its message.
                LogUtility.WriteLog(eLogLevel.Error, "Uninstall plugin failed reason = " + ex.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message),
                                                              SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED),
                                                              ErrorCategory.OpenError,
                                                              this));
            }
        }

        /// <summary>
        /// Performs query for SmUnInstallPlugin.
        /// </summary>
        private void UnInstallPlugin()
        {
            var request = new SmUnInstallPluginOnHostsRequest();
            // A null or empty list adds no hosts, yet the request is still sent with an empty host
            // list.
            if ((HostNames != null) && (hostNames.Count > 0))
            {
                SmHost hostInfo;
                foreach (string host in HostNames)
                {
                    hostInfo = new SmHost();
                    hostInfo.HostName = host;
                    request.UnInstallHosts.Add(hostInfo);
                }
            }

            // For All, no plug-in entry is added, so HostPluginInfos is sent without entries.
            if (PluginCode.SmCode != SmPluginCode.All)
            {
                var pluginInfo = new SmPluginInfo();
                pluginInfo.PluginCode = PluginCode.SmCode;
                request.HostEx.HostPluginInfos.Add(pluginInfo);
            }
            // Attaches the session token from PSCmdLetBase; the request carries the caller's
            // identity only through it.
            request.UserOperationContext.User.Token = Token;
            SmUnInstallPluginOnHostsResponse response = SnapManager.SMSProxy.ProxyFactory.PluginProxy.UnInstallPluginOnHosts(request);

            // Failure is judged only by a non-empty result message; a null response passes this
            // check and the command ends normally.
            if ((response != null) && !String.IsNullOrEmpty(response.Result._message))
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message),
                                                                  SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED),
                                                                  ErrorCategory.OpenError,
                                                                  this));
            }

            LogUtility.WriteLog("Uninstall Plugin Exit");
        }
    }
}

/*
 * Implements Get-SmPluginConfiguration: it asks the server for the plug-in information of one host
 * and one plug-in code and writes back whatever list the server returns. The request carries the
 * session token and a single SmPluginInfo entry, and is sent through ProxyFactory.PluginProxy. A
 * non-empty result message ends the command with a terminating error carrying the OPERATION_FAILED
 * id, and any exception is logged and reported the same way.
 */
using SMCoreContracts;
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Text;
using SnapMgrContracts;
using SnapManager.PSModule;
using SnapManager.SMSProxy;

namespace SnapManager.Client.PSModule
{
    /// <summary>
    /// <para type="synopsis">Gets plug-in configuration.</para>
    /// <para type="description">Displays the configuration current of the host.</para>
    /// </summary>
    [Cmdlet("Get", "SmPluginConfiguration", SupportsShouldProcess = true)]
    public class GetPluginConfiguration : PSCmdLetBase
    {
        /// <summary>
        /// <para type="description"> Plugin code </para>
        /// </summary>
        [ValidateSet("MSFT_SQL", "VSC", "SCW")]
        [Parameter(Mandatory = true,
                   ValueFromPipeline = false,
                   ValueFromPipelineByPropertyName = true,
                   HelpMessage = "Type of plugin.")]
        public SnapManager.PSModule.PluginCode PluginCode
        {
            get;
            set;
        }

        /// <summary>
        /// <para type="description"> Host Name </para>
        /// </summary>
        [Parameter(Mandatory = true,
                   ValueFromPipeline = false,
                   ValueFromPipelineByPropertyName = true,
                   HelpMessage = "Name of the computer or host to configure.")]
        public string HostName
        {
            get;
            set;
        }

        /// <summary>
        /// Processes the record.
        /// </summary>
        protected override void ProcessRecord()
        {
            {
                try
                {

                    var request = new SmGetPluginInfoRequest();
                    // The session token from PSCmdLetBase is the only identity the request
                    // carries.
                    request.UserOperationContext.User.Token = Token;
                    var plugin = new SmPluginInfo { HostName = HostName, PluginCode = PluginCode.SmCode};

                    // The list always holds exactly one entry, built from the two mandatory
                    // parameters.
                    request.Plugins = new List<SmPluginInfo>();
                    request.Plugins.Add(plugin);

                    SmGetPluginInfoResponse response = SnapManager.SMSProxy.ProxyFactory.PluginProxy.GetPluginInfo(request);

                    // Failure is detected only by a non-empty result message; a null response
                    // skips both this check and the output below.
                    if ((response != null) && !String.IsNullOrEmpty(response.Result._message))
                    {
                        LogUtility.WriteLog("GetPluginConfiguration failed reason = " + response.Result._message);
                        ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message),
                                                              SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED),
                                                              ErrorCategory.OpenError,
                                                              this));
                    }

                    // With null Plugins nothing is written and the command ends without output or
                    // error.
                    if ((response != null) && (response.Plugins != null))
                    {
                        // Written without enumeration, so the list reaches the pipeline as a
                        // single object rather than one object per plug-in.
                        WriteObject(response.Plugins);
                    }
                }
                catch (Exception ex)
                {
                    LogUtility.WriteLog(eLogLevel.Error, "GetPluginConfiguration failed reason = " + ex.Message);
                    // The terminating error raised above is also caught here, logged at Error
                    // level and raised again with the same message.
                    ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message),
                                                          SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED),
                                                          ErrorCategory.OpenError,
                                                          this));
                }
            }
        }
    }
}

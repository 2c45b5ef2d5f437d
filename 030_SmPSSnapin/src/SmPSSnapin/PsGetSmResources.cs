/*
 * Runs resource discovery for one plugin on one host and writes the resources found to the
 * pipeline. GetSmResources resolves the host name through RemoteHostMgmtHelper and builds a
 * discovery request holding the token, the UseKnownResources flag and a single plugin entry. It
 * then calls DiscoveryProxyManager.DiscoverResources. Failures inside GetSmResources are logged
 * and rethrown, and ProcessRecord turns every failure, including those raised with
 * ThrowTerminatingError, into a non-terminating error through WriteError.
 */
using SMCoreContracts;
using SnapManager.SMSProxy;
using SnapMgrContracts;
using SnapMgrCoreResource;
using SnapMgrHelper;
using System;
using System.Management.Automation;

namespace SmPSSnapin
{
    /// <summary>
    /// This cmdlet will enable Backup administrator to get all the resources present on the host.\r
    /// </summary>
    ///
    [Cmdlet("Get", "SmResources", SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.High, SupportsTransactions = false)]
    public class PsGetSmResources : SnapManager.PSModule.PSCmdLetBase
    {
        #region Parameters
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "HostName")]
        public string HostName
        {
            get;
            set;
        }


        /// <summary>
        /// Only the three listed strings are accepted. The value's SmCode is what reaches the
        /// service.
        /// </summary>
        [ValidateSet(new string[] { "MSFT_SQL", "VSC", "SCW" })]
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "PluginCode")]
        public SnapManager.PSModule.PluginCode PluginCode
        {
            get;
            set;
        }

        /// <summary>
        /// False when the switch is absent. Its value is passed through to the request.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Return known resources without running discovery")]
        public SwitchParameter UseKnownResources { get; set; }
        #endregion

        protected override void ProcessRecord()
        {
            try
            {
                GetSmResources();
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog(eLogLevel.Error, "Get-SmResources failed! Reason = " + ex.Message);
                // WriteError does not stop the pipeline, so a failure for one input record does
                // not prevent later records from being processed.
                WriteError(new ErrorRecord(new Exception(ex.Message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }
        }


        private void GetSmResources()
        {
            LogUtility.WriteLog("Get-SmResources - Enter");
            try
            {
                // Filled by GetHostName through its ref argument and checked right after the call.
                SMResult rsltHost = null;
                SmDiscoverResourcesRequest request = new SmDiscoverResourcesRequest();
                

                request.HostEx.HostName = RemoteHostMgmtHelper.GetHostName(HostName, ref rsltHost, true, ApplicationTypeConstants.DEFAULT_PORT_HTTP_SMCORE);
                // Any non-zero error code from host resolution stops the command before the
                // discovery request is sent.
                if (rsltHost._errorCode != 0)
                {
                    ThrowTerminatingError(new ErrorRecord(new Exception(rsltHost._message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
                }

                request.UserOperationContext.User.Token = Token;
                // SwitchParameter converts implicitly to bool here.
                request.UseKnownResources = UseKnownResources;
                SmDiscoverResourceInfo resInfo = new SmDiscoverResourceInfo();
                resInfo.PluginCode = PluginCode.SmCode;
                // Exactly one ResourceInfo entry is added, so each call discovers resources for a
                // single plugin.
                request.ResourceInfo.Add(resInfo);
                SmDiscoverResourcesResponse response = ProxyFactory.DiscoveryProxyManager.DiscoverResources(request);

                if (response != null && string.IsNullOrEmpty(response.Result._message) == false)
                {
                    ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
                }


                if ((response != null) && (response.Resources != null))
                {
                    // The second argument enumerates the collection, so each resource is written
                    // as its own pipeline object.
                    WriteObject(response.Resources, true);
                }

                
            }
            catch (Exception e)
            {
                LogUtility.WriteLog(String.Format("Get-SmResources failed. Reason = {0}",e.Message));
                // A bare throw keeps the original stack. ProcessRecord then logs the failure again
                // at error level.
                throw;
   
            }
        }
           

    }
}

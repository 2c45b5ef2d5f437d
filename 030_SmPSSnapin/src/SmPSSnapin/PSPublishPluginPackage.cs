/*
 * Uploads a local plugin package file to the plugin service and writes back the package object the
 * service returns. ProcessRecord wraps PublishPluginPackage with start and end debug and log
 * messages. The helper resolves the path, reads the file, sends it with the session token and
 * checks the response message.
 */
using SMCoreContracts;
using SnapManager.SMSProxy;
using SnapMgrContracts;
using SnapMgrCoreResource;
using System;
using System.IO;
using System.Management.Automation;
using System.Text;


namespace SmPSSnapin
{
    public class PSPublishPluginPackage : SnapManager.PSModule.PSCmdLetBase
    {
        /// <summary>
        /// Plugin package file path
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
        HelpMessage = "Local path to a plugin package.")]
        public string Path
        {
            get;
            set;
        }

        protected override void ProcessRecord()
        {
            try
            {
                string strCommandName = this.MyInvocation.MyCommand.Name;
                this.WriteDebug(string.Format(MessageConstants.PROCESS_STARTED, strCommandName));
                LogUtility.WriteLog(string.Format(MessageConstants.PROCESS_STARTED, strCommandName));


                PublishPluginPackage();

                this.WriteDebug(string.Format(MessageConstants.PROCESS_ENDED, strCommandName));
                LogUtility.WriteLog(string.Format(MessageConstants.PROCESS_ENDED, strCommandName));
            }
            catch (Exception exc)
            {
                SnapMgrContracts.LogUtility.WriteLog( "Publish Plugin Package failed reason = " + exc.Message);
                this.ThrowTerminatingError(new ErrorRecord(new Exception(exc.Message),
                    SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED),
                    ErrorCategory.OpenError, this));
            }
        }

        private void PublishPluginPackage()
        {
            LogUtility.WriteLog("PublishPluginPackage Enter");

            SMCoreContracts.SmPublishPluginPackageRequest request =
                new SMCoreContracts.SmPublishPluginPackageRequest();
            request.UserOperationContext.User.Token = SnapManager.PSModule.PSCmdLetBase.Token;
            // The PowerShell path is resolved against the current location without requiring the
            // file to exist. The whole file is then read into memory as the request's byte blob. A
            // missing or unreadable file throws here, and the exception ends in ProcessRecord's
            // catch.
            request.PackageBLOB = File.ReadAllBytes(this.GetUnresolvedProviderPathFromPSPath(Path));

            SmPublishPluginPackageResponse response = ProxyFactory.PluginProxy.PublishPluginPackage(request);

            // Failure is judged by a non-empty message. On success the returned PluginPackage is
            // written as a single object, and a null response produces no output.
            if (response != null && !string.IsNullOrEmpty(response.Result._message))
            {
                this.ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message),
                    SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED),
                    ErrorCategory.OpenError, this));
            }

            if (response != null)
            {
                WriteObject(response.PluginPackage);
            }

            LogUtility.WriteLog("PublishPluginPackage Exit");
        }
    }
}

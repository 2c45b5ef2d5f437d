/*
 * Implements Set-SmDownloadRepository. It takes a mandatory Path and asks ShouldProcess before
 * acting. It then sends a modify-repository request with the trimmed path and session token
 * through the plugin proxy and writes back the path found in the response. A non-empty result
 * message or any exception becomes a terminating error. Declining ShouldProcess, or using -WhatIf,
 * skips the request, but the success lines are still logged.
 */
using System;
using System.Management.Automation;
using SMCoreContracts;
using SnapManager.PSModule;
using SnapManager.SMSProxy;
using SnapMgrContracts;
using SnapMgrCoreResource;
namespace SmPSSnapin
{
    [Cmdlet(VerbsCommon.Set, "SmDownloadRepository", SupportsShouldProcess = true)]
    public class PSModifyPluginRepository : SnapManager.PSModule.PSCmdLetBase
    {
        /// <summary>
        /// Path can bind by property name from piped objects, so an object with a Path property can
        /// supply it.
        /// </summary>
        [Parameter(
           Mandatory = true,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "New plugin repository path")]
        public String Path
        {
            get;
            set;
        }

        protected override void ProcessRecord()
        {
            try
            {
                String cmdletName = MyInvocation.MyCommand.Name;

                WriteDebug(string.Format("Starting process", cmdletName));

                LogUtility.WriteLog(string.Format("Starting process", cmdletName));

                // Under -WhatIf this only reports the target and returns false, so the server is
                // not contacted.
                if (ShouldProcess(Path))
                {
                    ModifyPluginRepository();
                }

                WriteDebug(String.Format("Process ended successfully", cmdletName));

                LogUtility.WriteLog(String.Format("Process ended successfully", cmdletName));
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog("Change Plugin repository location failed. Reason = " + ex.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }
        }

        private void ModifyPluginRepository()
        {
            LogUtility.WriteLog("ModifyPluginRepository Enter");

            SmModifyPluginRepositoryRequest smModifyPluginRepositoryRequest = new SmModifyPluginRepositoryRequest();

            SmRepPath smRepPath = new SmRepPath();

            // Surrounding whitespace is removed before sending, e.g. " D:\Repo " becomes
            // "D:\Repo"; a null becomes an empty string.
            smRepPath.Path = Path != null? Path.Trim():string.Empty;

            smModifyPluginRepositoryRequest.UserOperationContext.User.Token = PSCmdLetBase.Token;

            smModifyPluginRepositoryRequest.RepPath = smRepPath;
            
            SmModifyPluginRepositoryResponse smModifyPluginRepositoryResponse = ProxyFactory.PluginProxy.ModifyPluginRepository(smModifyPluginRepositoryRequest);

            if (smModifyPluginRepositoryResponse != null && !string.IsNullOrEmpty(smModifyPluginRepositoryResponse.Result._message))
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(smModifyPluginRepositoryResponse.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }

            if (smModifyPluginRepositoryResponse != null && smModifyPluginRepositoryResponse.Path != null)
            {
                // The value written is the path held in the response, not the local Path value.
                WriteObject(smModifyPluginRepositoryResponse.Path);
            }

            LogUtility.WriteLog("ModifyPluginRepository Exit");
        }
    }
}

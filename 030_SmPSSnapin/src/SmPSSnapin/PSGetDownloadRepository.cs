/*
 * Implements Get-SmDownloadRepository. ProcessRecord logs start and end around
 * GetDownloadRepository. That method sends a plugin-repository request carrying the session token
 * from PSCmdLetBase through the plugin proxy, then writes the returned repository path to the
 * pipeline. A non-empty result message from the server, or any exception raised on the way, ends
 * the pipeline with a terminating error labelled with the localized operation-failed string.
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
    [Cmdlet(VerbsCommon.Get, "SmDownloadRepository", SupportsShouldProcess = true)]
    public class PSGetDownloadRepository : SnapManager.PSModule.PSCmdLetBase
    {

        protected override void ProcessRecord()
        {
            try
            {
                String cmdletName = MyInvocation.MyCommand.Name;

                WriteDebug(string.Format("Starting process", cmdletName));

                LogUtility.WriteLog(string.Format("Starting process", cmdletName));

                GetDownloadRepository();

                WriteDebug(String.Format("Process ended successfully", cmdletName));

                LogUtility.WriteLog(String.Format("Process ended successfully", cmdletName));
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog("GetDownloadRepository failed reason = " + ex.Message);
                // Only the caught exception's message is kept: the new Exception carries none of
                // the original type or stack, and the category is always OpenError.
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }
        }

        private void GetDownloadRepository()
        {
            LogUtility.WriteLog("GetDownloadRepository Enter");

            SmGetPluginRepositoryRequest smGetPluginRepositoryRequest = new SmGetPluginRepositoryRequest();
          
            smGetPluginRepositoryRequest.UserOperationContext.User.Token = PSCmdLetBase.Token;

            SmGetPluginRepositoryResponse smGetPluginRepositoryResponse = ProxyFactory.PluginProxy.GetPluginRepository(smGetPluginRepositoryRequest);

            // A non-empty message in the result counts as failure whatever else the response
            // holds. A null response skips both checks, so the cmdlet writes nothing and reports
            // success.
            if (smGetPluginRepositoryResponse != null && !string.IsNullOrEmpty(smGetPluginRepositoryResponse.Result._message))
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(smGetPluginRepositoryResponse.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }

            if (smGetPluginRepositoryResponse != null && smGetPluginRepositoryResponse.Path != null) 
            {
                WriteObject(smGetPluginRepositoryResponse.Path);  
            }

            LogUtility.WriteLog("GetDownloadRepository Exit");
        }
    }
}

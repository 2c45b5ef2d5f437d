/*
 * Sends a single caller-supplied query string to the plugin service and reports only failure. The
 * request carries the query and the session token held on the base cmdlet, and the response's
 * error code decides the outcome. Nothing is written to the pipeline on success, so the cmdlet
 * signals only through debug output, the log and terminating errors.
 */
using SMCoreContracts;
using SnapManager.SMSProxy;
using SnapMgrContracts;
using SnapMgrCoreResource;
using System;
using System.Management.Automation;
using System.Text;

namespace SmPSSnapin
{
    [Cmdlet(VerbsLifecycle.Invoke, "Sm_ExecuteQuery", SupportsShouldProcess = true)]
    public class PSExecuteQuery : SnapManager.PSModule.PSCmdLetBase
    {
        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Query")]
        public System.String Query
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


                // Only a non-zero _errorCode counts as failure here. A response with a message but
                // code 0 passes, and a null response is treated as success.
                SmExecuteQueryRequest request = new SmExecuteQueryRequest();
                request.Query = Query;
                request.UserOperationContext.User.Token = SnapManager.PSModule.PSCmdLetBase.Token;

                SmExecuteQueryResponse response = ProxyFactory.PluginProxy.ExecuteQuery(request);

                if (response != null && response.Result._errorCode != 0)
                {
                    this.ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message),
                   SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED),
                   ErrorCategory.OpenError, this));
                }

                this.WriteDebug(string.Format(MessageConstants.PROCESS_ENDED, strCommandName));
                LogUtility.WriteLog(string.Format(MessageConstants.PROCESS_ENDED, strCommandName));
            }
            catch (Exception exc)
            {
                // Any failure in the body, including a proxy exception, is logged at error level
                // and raised again as a terminating error that carries only the original message.
                SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Error, "Execute Query failed reason = " + exc.Message);
                this.ThrowTerminatingError(new ErrorRecord(new Exception(exc.Message),
                    SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED),
                    ErrorCategory.OpenError, this));
            }
        }

    }
}

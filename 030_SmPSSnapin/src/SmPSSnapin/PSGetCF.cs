/*
 * Retrieves the compatibility file version from the plugin service and writes it as a line of
 * text. ProcessRecord wraps GetCF with start and end debug and log messages and turns any
 * exception into a terminating error. GetCF builds the request, picks the token, calls the proxy
 * and judges the response by its message field.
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
    [Cmdlet(VerbsCommon.Get, "SmCompatibilityFile", SupportsShouldProcess = true)]
    public class PSGetCF : SnapManager.PSModule.PSCmdLetBase
    {
        #region "Arguments"
        /// <summary>
        /// Read only by GetCF, and only as a fallback when the shared static token is null or
        /// empty.
        /// </summary>
        [Parameter(Position = 0,
        Mandatory = false,
        ValueFromPipelineByPropertyName = false)]
        [Alias("au")]
        public string Auth
        {
            get;
            set;
        }

        #endregion

        #region "Override methods"
        protected override void ProcessRecord()
        {
            try
            {
                string strCommandName = this.MyInvocation.MyCommand.Name;
                this.WriteDebug(string.Format(MessageConstants.PROCESS_STARTED, strCommandName));
                LogUtility.WriteLog(string.Format(MessageConstants.PROCESS_STARTED, strCommandName));

                GetCF();

                this.WriteDebug(string.Format(MessageConstants.PROCESS_ENDED, strCommandName));
                LogUtility.WriteLog(string.Format(MessageConstants.PROCESS_ENDED, strCommandName));
            }
            catch (Exception exc)
            {
                SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Error, "Get CF failed reason = " + exc.Message);
                this.ThrowTerminatingError(new ErrorRecord(new Exception(exc.Message),
                    SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED),
                    ErrorCategory.OpenError, this));
            }
        }



        #endregion

        private void GetCF()
        {
            LogUtility.WriteLog("GetCF Enter");

            SMCoreContracts.SmGetCFRequest request = new SMCoreContracts.SmGetCFRequest();
            // Example: with Token empty and -Auth "abc", the request carries "abc"; with Token
            // set, Auth is ignored even if it is given.
            request.UserOperationContext.User.Token = string.IsNullOrEmpty(SnapManager.PSModule.PSCmdLetBase.Token) ? this.Auth : SnapManager.PSModule.PSCmdLetBase.Token;
            SmGetCFResponse response = ProxyFactory.PluginProxy.GetCFFromNOW(request);

            // Failure is detected by a non-empty message rather than by the error code.
            if (response != null && !string.IsNullOrEmpty(response.Result._message))
            {
                this.ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message),
                    SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED),
                    ErrorCategory.OpenError, this));
            }

            // Output is a single string with a leading and a trailing newline, e.g.
            // "\nCompatibility file version: X\n". Nothing is written when the version is null.
            if (response != null && response.CF_Version != null)
            {
                WriteObject("\nCompatibility file version: " + response.CF_Version + "\n");
            }

            LogUtility.WriteLog("GetCF Exit");
        }


    }
}

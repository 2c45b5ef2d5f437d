/*
 * Looks up verification servers through the verification proxy and writes each one back to the
 * pipeline. ProcessRecord wraps GetVerificationServers so that any failure ends in a single
 * logged, terminating error. GetVerificationServers puts every name from Names into one request,
 * adds the shared session token from PSCmdLetBase, and sends it. If the result carries a message,
 * it stops with that message. Otherwise it renders each returned server through
 * PSVerificationServerInfo.render.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Management.Automation;
using SMCoreContracts;
using SnapManager.PSModule;
using SDLogUtility = SnapMgrContracts.LogUtility;
using SnapMgrCoreResource;

namespace SmPSSnapin
{
    [Cmdlet(VerbsCommon.Get, "SmVerificationServer",
           SupportsShouldProcess = true, SupportsTransactions = false)]
    public class PSGetVerificationServer : PSCmdLetBase
    {
        /// <summary>
        /// Ids of the vertifycation servers.
        /// </summary>
        private List<string> VerifySvrNames;

        /// <summary>
        /// Ids of the verification servers to get.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Name of the verification server to get.")]
        public List<string> Names
        {
            get 
            { 
                return VerifySvrNames; 
            }
            set
            {
                VerifySvrNames = value;
            }
        }

        /// <summary>
        /// Overriding the ProcessRecord method.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                string cmdLetName = this.MyInvocation.MyCommand.Name;

                WriteDebug(string.Format("Starting process", cmdLetName));

                GetVerificationServers();

                WriteDebug(string.Format("Process ended successfully", cmdLetName));

            }
            catch (Exception ex)
            {

                // Every exception from the lookup is logged at error level and raised again as a
                // terminating error. That error keeps only the original message, uses the
                // localized OPERATION_FAILED text as its error id, and uses the OpenError
                // category.
                SDLogUtility.WriteLog(SnapMgrContracts.eLogLevel.Error, "Get verification server failed reason = " + ex.Message);

                ThrowTerminatingError(
                   new ErrorRecord(new Exception(ex.Message),
                   SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED),
                   ErrorCategory.OpenError, this));


            }

        }


        /// <summary>
        /// This function is used to get the verification server(s).
        /// </summary>
        private void GetVerificationServers()
        {
            SDLogUtility.WriteLog("GetVerificationServers Enter");
            SmGetVerificationServerRequest request = new SmGetVerificationServerRequest();
            // When Names is null or empty, the request is still sent, but with no servers in its
            // list.
            if (VerifySvrNames != null && VerifySvrNames.Count > 0)
            {
                foreach (string verificationServerName in VerifySvrNames)
                {
                    SmVerificationServer verificationServer = new SmVerificationServer();
                    verificationServer.VerificationServerName = verificationServerName;
                    request.VerifySvrInfo.VerifySvrs.Add(verificationServer);
                }
            }

            // The session token is the static one held by PSCmdLetBase, so it is shared with the
            // other cmdlets of this module.
            request.UserOperationContext.User.Token = PSCmdLetBase.Token;

            SmGetVerificationServerResponse response = SnapManager.SMSProxy.ProxyFactory.VerificationProxy.GetVerificationServers(request);

            // Any non-empty result message counts as failure, whatever the error code. A null
            // response skips this check and also the output loop, so nothing is written.
            if (response != null && !string.IsNullOrEmpty(response.Result._message))
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message),
                    SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED),
                    ErrorCategory.OpenError, this));
            }

            // Write output object
            if (response != null && response.VerifySvrInfo != null && response.VerifySvrInfo.VerifySvrs!=null 
                && response.VerifySvrInfo.VerifySvrs.Count > 0)
            {
                foreach (SmVerificationServer item in response.VerifySvrInfo.VerifySvrs)
                {
                    // One rendered object is written per server, in the order the response lists
                    // them.
                    WriteObject(PSVerificationServerInfo.render(item));
                }

            }
            SDLogUtility.WriteLog("GetVerificationServers Exit");
        }
    }
}

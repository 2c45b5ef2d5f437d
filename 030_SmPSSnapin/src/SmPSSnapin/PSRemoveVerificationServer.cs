/*
 * Unregisters one or more verification servers, named by host, from the SnapManager core service.
 * ProcessRecord logs, asks PowerShell for confirmation through ShouldProcess, and only then calls
 * RemoveVerificationServer. That method packs every name into one
 * SmUnRegisterVerificationServerRequest, attaches the session token held on PSCmdLetBase and sends
 * it through the verification proxy. A non-empty message in the response, or any exception, ends
 * the command with a terminating error.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using SMCoreContracts;
using SnapManager.PSModule;
using SnapManager.SMSProxy;
using SnapMgrContracts;
using SnapMgrCoreResource;

namespace SmPSSnapin
{
    /// <summary>
    /// Remove the verification server (which are registered with SMCore services) by given host name
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, "SmVerificationServer", SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.High, SupportsTransactions = false)]
    public class PSRemoveVerificationServer : PSCmdLetBase
    {
        /// <summary>
        /// Backing store for Names. It stays null until PowerShell binds the mandatory parameter,
        /// which can also come from the Names property of a pipeline object.
        /// </summary>
        private List<string> verificationSvrNames;

        /// <summary>
        /// Gets the list of host names to be removed.
        /// </summary>
        /// <value>The names.</value>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the computer or host to delete.")]
        public List<string> Names
        {
            get { return verificationSvrNames; }
            set { verificationSvrNames = value; }
        }

        /// <summary>
        /// Called when this command's processing routine is executing.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                string functionName = MyInvocation.MyCommand.Name;
                WriteDebug(string.Format("Proceeding with {0} before deletion", functionName));
                LogUtility.WriteLog(string.Format("Proceeding with {0} before deletion", functionName));

                // Because ConfirmImpact is High, the default confirmation preference makes
                // ShouldProcess prompt the user. Under -WhatIf it returns false and reason reports
                // WhatIf, so nothing is removed.
                System.Management.Automation.ShouldProcessReason reason = ShouldProcessReason.None;
                var action = SnapMgrResourceAccessor.GetString(MessageConstants.IDS_CMDLET_HOST_REMOVE);
                // The same resource string serves as both the description and the warning text; a
                // null lookup falls back to an empty warning.
                if (!ShouldProcess(action, action ?? "", functionName, out reason))
                {
                    WriteDebug(string.Format("Should process returned false for reason: {0}", reason));
                    LogUtility.WriteLog(string.Format("Should process returned false for reason: {0}", reason));
                    return;
                }

                // Proceed with removing verification server
                RemoveVerificationServer();
                WriteDebug(string.Format("Done with {0} deletion", functionName));
                LogUtility.WriteLog(string.Format("Done with {0} deletion", functionName));
            }
            catch (Exception ex)
            {
                // Only the message of the caught exception is kept: it is logged at error level
                // and rethrown inside a new Exception as a terminating error under the
                // OPERATION_FAILED id.
                LogUtility.WriteLog(eLogLevel.Error, "Remove verification server failed, reason = " + ex.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }
        }

        private void RemoveVerificationServer()
        {
            SmUnRegisterVerificationServerRequest request = new SmUnRegisterVerificationServerRequest();

            // A null or empty list still produces a request, just one that carries no servers.
            if (verificationSvrNames != null && verificationSvrNames.Count > 0)
            {
                foreach (string svr in verificationSvrNames)
                {
                    SmVerificationServer verifySvr = new SmVerificationServer();
                    verifySvr.VerificationServerName = svr;
                    // All names go into a single request, so the service receives them in one call
                    // and in the order they were given.
                    request.VerifySvrInfo.VerifySvrs.Add(verifySvr);
                }
            }

            request.UserOperationContext.User.Token = PSCmdLetBase.Token;
            SmUnRegisterVerificationServerResponse response = ProxyFactory.VerificationProxy.UnRegisterVerificationServer(request);
            // Failure is judged only by a non-empty result message; a null response passes without
            // an error.
            if (response != null && !string.IsNullOrEmpty(response.Result._message))
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }
            LogUtility.WriteLog("GetVerificationServer Exit");
        }

    }
}

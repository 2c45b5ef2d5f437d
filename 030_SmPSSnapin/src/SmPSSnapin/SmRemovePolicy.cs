/*
 * Deletes the named policies through the policy proxy after the user confirms. ProcessRecord asks
 * ShouldProcess first; if that returns false, it stops with no error. Otherwise it builds one
 * delete request holding an SmPolicy for each name and sends it. A result error code other than
 * SmNoError, or any exception, becomes a terminating error that carries the server or exception
 * message.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using SMCoreContracts;
using SnapManager.PSModule;
using SnapManager.SMSProxy;
using SnapMgrContracts;

namespace SmPSSnapin
{
    [Cmdlet("Remove", "SmPolicy", SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.High, SupportsTransactions = false)]
    public class SmRemovePolicy : PSCmdLetBase
    {
        /// <summary>
        /// This is the backing field for the PolicyNames parameter, which PowerShell fills before
        /// ProcessRecord runs.
        /// </summary>
        private List<String> policyNames = null;
        private SmProtectionGroup group = null;

        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "PolicyName")]
        public List<String> PolicyNames
        {
            get { return policyNames; }
            set { policyNames = value; }
        }

        protected override void ProcessRecord()
        {
            try
            {
                String commandName = this.MyInvocation.MyCommand.Name;
                WriteDebug(String.Format("Proceeding with {0} after input validation", commandName));
                LogUtility.WriteLog(String.Format("Proceeding with {0} after input validation", commandName));

                ShouldProcessReason reason;
                String message = SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.IDS_REMOVE_POLICY_CONFIRM);
                // ConfirmImpact.High makes PowerShell prompt by default. -WhatIf, or declining the
                // prompt, returns false and reason records why.
                if (!ShouldProcess(message, message, commandName, out reason))
                {
                    WriteDebug(String.Format("Should process returned false for reason: {0}", reason));
                    LogUtility.WriteLog(String.Format("Should process returned false for reason: {0}", reason));
                    // Declining ends the cmdlet without an error; the outcome appears only in
                    // debug output and the log.
                    return;
                }

                WriteDebug(String.Format("Proceeding with {0} after confirmation", commandName));
                LogUtility.WriteLog(String.Format("Proceeding with {0} after confirmation", commandName));

                SmDeletePolicyRequest smDeletePolicyRequest = new SmDeletePolicyRequest();
                smDeletePolicyRequest.Context["ClientPowerShell", Types._bool] = true.ToString();
                // Every name is added as given, with no local validation or removal of duplicates.
                // With a null or empty list, the request is sent with no policies.
                if (null != policyNames && policyNames.Count > 0)
                {
                    foreach (String policyName in policyNames)
                    {
                        SmPolicy smPolicy = new SmPolicy();
                        smPolicy.Name = policyName;
                        smDeletePolicyRequest.Policies.Add(smPolicy);
                    }
                }

                smDeletePolicyRequest.UserOperationContext.User.Token = PSCmdLetBase.Token;

                SmDeletePolicyResponse smDeletePolicyResponse = ProxyFactory.PolicyProxyManager.DeletePolicy(smDeletePolicyRequest);
                // Success is judged by the error code, not the message. A null response is treated
                // as success and produces no output.
                if (null != smDeletePolicyResponse && (UInt32)SmErrorCodes.SmNoError != smDeletePolicyResponse.Result._errorCode)
                {
                    ThrowTerminatingError(
                        new ErrorRecord(
                            new Exception(smDeletePolicyResponse.Result._message),
                            SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED),
                            ErrorCategory.OpenError,
                            this
                            ));
                }
            }
            catch (Exception e)
            {
                LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Error, "Remove Policy failed reason = " + e.Message);
                // This catch also receives the terminating error raised above and re-raises it
                // with the same message and error id.
                ThrowTerminatingError(
                    new ErrorRecord(
                        new Exception(e.Message),
                        SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED),
                        ErrorCategory.OpenError,
                        this
                        ));
            }
        }
    }
}

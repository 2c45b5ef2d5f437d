/*
 * Defines a command that attaches a named policy to a named dataset, which is sent to the service
 * as a protection group name. ProcessRecord logs, asks for confirmation through ShouldProcess,
 * then builds an SmAttachPolicyRequest carrying both names and the shared session token and sends
 * it through the protection proxy. A non-empty result message from the service, or any exception
 * along the way, ends the command with a terminating error. Success writes nothing to the
 * pipeline.
 */
using System;
using System.Text;
using SnapManager.Client.PSModule;
using SnapManager.SMSProxy;
using SMCoreContracts; // contract of cmdlet with service
using SnapManager.PSModule; // PowerShell contract converter of cmdlet SMCoreContract
using SnapMgrContracts;
using System.Management.Automation; // to define cmdlet which is PS
using SnapMgrCoreResource; // resource for converting string

namespace SmPSSnapin
{
    /// <summary>
    /// 
    /// SYNOPSIS:
    /// Attaches a policy to a dataset (protection group).
    /// 
    /// DESCRIPTION:
    /// Takes the policy name and the dataset name and asks the service to attach
    /// the policy to the dataset. Both parameters are mandatory.
    /// </summary>
    public class SmAttachPolicy : PSCmdLetBase
    {
        /// <summary>
        /// Backing fields for PolicyName and DatasetName. ProcessRecord reads these fields
        /// directly, so they hold whatever parameter binding assigned through the properties.
        /// </summary>
        string policyName;
        string datasetName;
        SmProtectionGroup group;

        /// <summary>
        /// Name of the policy. 
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "PolicyName")]
        public string PolicyName
        {         
             get
      {
          return this.policyName;
      }
      set
      {
          this.policyName = value;
      }
        }

        /// <summary>
        /// Name of the dataset. 
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "DatasetName")]
        public string DatasetName { get
      {
          return this.datasetName;
      }
      set
      {
          this.datasetName = value;
      }
        }


        /// <summary>
        /// Processes the input records.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                string commandName = MyInvocation.MyCommand.Name;
                WriteDebug(string.Format("Proceeding with {0} after input validation",
                                         commandName));
                LogUtility.WriteLog(string.Format("Proceeding with {0} after input validation",
                                         commandName));

                // ShouldProcess fills reason. Under -WhatIf it returns false with reason WhatIf,
                // and a declined confirmation also returns false; either way the command logs the
                // reason and returns without contacting the service.
                ShouldProcessReason reason = ShouldProcessReason.None;
                // The resource text is a format string filled with the policy name and then the
                // dataset name. The same text serves as both the description and the warning
                // passed to ShouldProcess.
                string logString = string.Format(SnapMgrResourceAccessor.GetString(MessageConstants.IDS_ATTACH_POLICY_CONFIRM), policyName, datasetName);

                if (!this.ShouldProcess(logString, logString ?? "", commandName, out reason))
                {
                    WriteDebug(string.Format("Should process returned false for reason: {0}", reason));
                    LogUtility.WriteLog(string.Format("Should process returned false for reason: {0}", reason));
                    return;
                }

                WriteDebug(string.Format("Proceeding with {0} after confirmation",
                                             commandName));
                LogUtility.WriteLog(string.Format("Proceeding with {0} after confirmation",
                                            commandName));



                SmAttachPolicyRequest attachPolicyRequest = new SmAttachPolicyRequest();
                // DatasetName travels as ProtectionGroupName, and the service identifies the
                // dataset by that name alone.
                attachPolicyRequest.ProtectionGroupName = datasetName;
                attachPolicyRequest.PolicyName = policyName;
                attachPolicyRequest.UserOperationContext.User.Token = Token;

                SmAttachPolicyResponse attachPolicyResponse = ProxyFactory.ProtectionProxyManager.AttachPolicy(attachPolicyRequest);



                // A null response counts as success. Any non-empty result message becomes a
                // terminating error carrying that message, whatever the error code.
                if (attachPolicyResponse != null && !string.IsNullOrEmpty(attachPolicyResponse.Result._message))
                {
                    ThrowTerminatingError(new ErrorRecord(new System.Exception(attachPolicyResponse.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));

                }
            }
            catch (Exception e)
            {

                // Proxy exceptions and validation failures are logged at error level. They are
                // then raised again as a terminating error that keeps only the message text, with
                // the OPERATION_FAILED resource string as the error id.
                LogUtility.WriteLog(eLogLevel.Error, "Remove Policy failed reason = " + e.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(e.Message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));
            }
        }
    }
}

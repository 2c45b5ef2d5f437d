/*
 * Copies an existing policy under a new name through the policy proxy and writes the result to the
 * pipeline. ProcessRecord gates the work on ShouldProcess for the source policy name. The helper
 * then builds a request with the session token, both names and a flag marking a PowerShell client,
 * and sends it. A non-empty result message becomes a terminating error. Otherwise the copied
 * policy is written, followed by its schedule when one is set, with the schedule password cleared
 * first.
 */
using System;
using System.Text;

using System.Management.Automation;
using SmPSSnapin;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrCoreResource;

namespace SnapManager.PSModule
{    /// <summary>
    /// <para type="synopsis">Creates a copy of the policy.</para>
    /// <para type="description">The CmdLet is used to get copy of the policy.</para>
    /// <example>
    /// <c>PS C:\&gt;Copy-SmPolicy -PolicyName NAT -NewPolicyName NASM</c>
    /// <para>This command Copy the policy.</para>
    /// </example>
    /// <para type="link">Get-SmPolicy</para>
    /// </summary>
    /// 
    [Cmdlet(VerbsCommon.Copy, "SmPolicy", SupportsShouldProcess = true)]
    public class PSCopyPolicy : PSCmdLetBase
    {
        #region parameters

        /// <summary>
        /// <para type="description">Name of the policy </para>
        /// </summary> 
        [Parameter(
           Mandatory = true,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Policy Name ")]
        public String PolicyName { get; set; }
        /// <summary>
        /// <para type="description">Name of the new policy </para>
        /// </summary> 
        [Parameter(
         Mandatory = true,
         ValueFromPipeline = false,
         ValueFromPipelineByPropertyName = true,
         HelpMessage = "NewPolicyName ")]
        public String NewPolicyName { get; set; }


        #endregion

        #region public member functions

        #endregion

        #region protected member functions

        /// <summary>
        /// This is the central process record function.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                // Only the target is passed, and the attribute sets no ConfirmImpact, so the
                // default Medium applies: no prompt by default, but -Confirm prompts and -WhatIf
                // skips the copy.
                if (ShouldProcess(PolicyName))
                {
                    CopyPolicy();
                }
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog("Add Policy failed reason = " + ex.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.InvalidOperation, this));

            }
        }

        private void CopyPolicy()
        {
            LogUtility.WriteLog("CopyPolicy Enter");

            SmCopyPolicyRequest request = new SmCopyPolicyRequest();
            request.UserOperationContext.User.Token = PSCmdLetBase.Token;
            request.NewPolicyName = NewPolicyName;
            request.Policy.Name = PolicyName;
            // The context entry is keyed by name and type; its value is the string produced by
            // true.ToString().
            request.Context["ClientPowerShell", Types._bool] = true.ToString();
            SmCopyPolicyResponse response = SMSProxy.ProxyFactory.PolicyProxyManager.CopyPolicy(request);

            if (response != null && !string.IsNullOrEmpty(response.Result._message))
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.InvalidOperation, this));
            }
           
            // The policy is written before its schedule, so the pipeline receives one or two
            // objects per call.
            WriteObject(response.Policy);
            // The schedule is written only when it exists and has a scheduler type other than
            // None.
            if (response.Policy.Schedule != null && response.Policy.Schedule.SchedulerType != SmSchedulerType.None)
            {
                // The password is blanked on the returned schedule before it is written, so the
                // output does not carry it.
                response.Policy.Schedule.Password = string.Empty;
                WriteObject(response.Policy.Schedule);
            }
                 
            LogUtility.WriteLog("CopyPolicy Exit");
        }

        #endregion
    }
}

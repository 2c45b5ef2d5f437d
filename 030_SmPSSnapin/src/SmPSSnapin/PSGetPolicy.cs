/*
 * Fetches policies through the policy proxy and writes them to the pipeline, optionally narrowed
 * by dataset name and policy name. For each returned policy it emits the policy, then its first
 * application policy and its schedule when each is present, so one policy can yield up to three
 * output objects. Any failure becomes a terminating error.
 */
using System;
using System.Management.Automation;
using SMCoreContracts;
using SnapManager.PSModule;
using SnapManager.SMSProxy;
using SnapMgrContracts;

namespace SmPSSnapin
{
    [Cmdlet("Get", "SmPolicy", SupportsShouldProcess = true)]
    public class PSGetPolicy : PSCmdLetBase
    {
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the policy")]
        public string PolicyName
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the dataset")]
        public string DatasetName { get; set; }

        protected override void ProcessRecord()
        {
            try
            {
                SmGetPolicyRequest smGetPolicyRequest = new SmGetPolicyRequest();
                // The dataset filter is set only when a name is given, so an empty string is
                // treated the same as no filter.
                if (!string.IsNullOrEmpty(DatasetName))
                {
                    smGetPolicyRequest.ProtectionGroupName = DatasetName;
                }
                // PolicyName is sent as is, which is null when the parameter is omitted.
                smGetPolicyRequest.Policy.Name = PolicyName;
                smGetPolicyRequest.UserOperationContext.User.Token = PSCmdLetBase.Token;
                SmGetPolicyResponse response = ProxyFactory.PolicyProxyManager.GetPolicy(smGetPolicyRequest);
                // A null response, a null list or an empty list ends the cmdlet with no output and
                // no error.
                if (response == null || response.PolicyInfo == null || response.PolicyInfo.Count <= 0)
                {
                    return;
                }

                foreach (SmPolicy smPolicy in response.PolicyInfo)
                {
                    WriteObject(smPolicy);
                    if (smPolicy.AppPolicies != null && smPolicy.AppPolicies.Count > 0)
                    {
                        // Only the first entry of AppPolicies is written; any further entries are
                        // not emitted.
                        WriteObject(smPolicy.AppPolicies[0]);
                    }
                    // Schedules of type None are skipped. The password is blanked on the response
                    // object before it is written, so the schedule on the pipeline carries an
                    // empty password.
                    if (smPolicy.Schedule != null && smPolicy.Schedule.SchedulerType != SmSchedulerType.None)
                    {
                        smPolicy.Schedule.Password = string.Empty;
                        WriteObject(smPolicy.Schedule);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, including one from the proxy, is logged and then raised as a
                // terminating error that keeps only the original message text.
                LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Error, "Get Policy failed reason = " + e.Message);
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

/*
 * Implements Get-SmLoadBalanceNode, which lists the load-balance nodes known to the server.
 * GetLoadBalanceNode sends a request carrying only the session Token through
 * ProxyFactory.HostProxyManager. It writes each node, then one text line saying whether
 * Application Request Routing is configured. A non-empty server message, or any exception, ends
 * the cmdlet with a terminating error.
 */
using System;
using System.Management.Automation;
using SnapManager.PSModule;
using Contracts = SMCoreContracts;
using SnapManager.SMSProxy;
using SMCoreContracts;
using SnapMgrContracts;
namespace SmPSSnapin
{
    using SnapMgrCoreResource;

    using Contracts = SMCoreContracts;

    [Cmdlet(VerbsCommon.Get, "SmLoadBalanceNode", SupportsShouldProcess = true, SupportsTransactions = false)]
    public class PSGetLoadBalanceNode : PSCmdLetBase
    {        
        #region ProcessRecord
        /// <summary>
        /// Unlike the other cmdlets, start and end are reported only through WriteDebug; the log
        /// gets an entry only inside GetLoadBalanceNode and on failure.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                string cmdletname = MyInvocation.MyCommand.Name;                 
                WriteDebug(string.Format("Starting process", cmdletname));
                GetLoadBalanceNode();
                WriteDebug(string.Format("Process ended successfully", cmdletname));
            }
            catch (Exception ex)
            {
                SnapMgrContracts.LogUtility.WriteLog("Get LoadBalance nodes failed reason = " + ex.Message);
                ErrorRecord err = new ErrorRecord(new Exception(ex.Message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this);
                ThrowTerminatingError(err);
            }
        }

        private void GetLoadBalanceNode()
        {
            SnapMgrContracts.LogUtility.WriteLog("GetLoadBalanceNode Start");
            SnapMgrContracts.SmGetLoadBalanceNodeRequest request = new SnapMgrContracts.SmGetLoadBalanceNodeRequest();
            // The token is the only field set; the request carries no filter, so the server
            // decides which nodes to return.
            request.UserOperationContext.User.Token = Token;
            SnapMgrContracts.SmGetLoadBalanceNodeResponse response = ProxyFactory.HostProxyManager.
                GetLoadBalanceNode(request);
            if (response != null && !string.IsNullOrEmpty(response.Result._message))
            {
                ErrorRecord err = new ErrorRecord(new Exception(response.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this);
                ThrowTerminatingError(err);
            }
            // The routing status line is written only when at least one node came back. An empty
            // or missing node list produces no output at all.
            if (response != null && response.Nodes != null && response.Nodes.Count >0 )
            {
                foreach (SnapMgrContracts.SmLoadBalanceNode eachnode in response.Nodes)
                {
                    WriteObject(eachnode); 
                }
                // Output mixes node objects with a plain string, so consumers should expect a
                // string as the last pipeline item.
                if (response.IsARRConfigured)
                {
                    WriteObject("\nApplicaiton Request Routing is enabled.");
                }
                else
                {
                    WriteObject("\nApplicaiton Request Routing is not enabled.");
                }
            }
            SnapMgrContracts.LogUtility.WriteLog("GetLoadBalanceNode Exit");
        }

        #endregion
    }
}

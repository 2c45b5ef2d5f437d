/*
 * Removes a named host group from the SMSQL repository after a PowerShell confirmation check.
 * ProcessRecord asks ShouldProcess first and returns quietly when it declines, then calls
 * RemoveHostGroup; any exception on the way becomes one terminating error. RemoveHostGroup wraps
 * the name in an SmHostGroup, attaches the session token and sends an unregister request through
 * the host group proxy. It ends with a terminating error when the result carries a message.
 */
using System;
using System.Management.Automation; //Windows Powershell namespace
using System.Security;

using SnapMgrHelper;
using SnapMgrContracts;
using SMCoreContracts;
using SnapMgrCoreResource;
using SnapManager.SMSProxy;
using SnapManager.PSModule;

namespace SmPSSnapin
{
    /// <summary>
    /// <para type="synopsis">Remove a host group entity</para>
    /// <para type="synopsis">in SMSQL Repository.</para>
    /// <para type="description">Removes the host group entity with the given name</para>
    /// in SMSQL Repository.
    /// </summary>
    public class PSremoveHostGroup : PSCmdLetBase
    {
        #region Cmdlet Parameters

        /// <summary>
        /// Backing field for the optional name; when not bound it stays null and is sent as the
        /// group name as is, with no trimming.
        /// </summary>
        private string hostgroupName;
        /// <summary>
        /// <para type="description">Name of the host group to remove</para>
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the host group to modify.")]
        public string HostGroupName
        {
            get { return hostgroupName; }
            set { hostgroupName = value; }
        }      
        #endregion

        #region Overrides

        /// <summary>
        /// Execution starts here.
        /// </summary>
        protected override void ProcessRecord()
        {
            // Exceptions from ShouldProcess or RemoveHostGroup, including terminating errors
            // raised inside it, are caught below, logged and rethrown as one terminating error
            // with the original message.
            try
            {
                String strCmdLetName = this.MyInvocation.MyCommand.Name;
                WriteDebug(String.Format("Proceeding with {0} before deletion", strCmdLetName));
                LogUtility.WriteLog(String.Format("Proceeding with {0} before deletion", strCmdLetName));
                ShouldProcessReason shouldProcessReason;
                // The same resource string serves as both the verbose description and the warning,
                // and the null-coalescing keeps the warning argument non-null; the command name is
                // the caption. Under -WhatIf, or when the user answers no at the prompt, this
                // returns false and no request is sent.
                if (!ShouldProcess(SnapMgrResourceAccessor.GetString(MessageConstants.IDS_CMDLET_HOST_REMOVE), SnapMgrResourceAccessor.GetString(MessageConstants.IDS_CMDLET_HOST_REMOVE) ?? String.Empty, strCmdLetName, out shouldProcessReason))
                {
                    WriteDebug(String.Format("Should process returned false for reason: {0}", shouldProcessReason));
                    LogUtility.WriteLog(String.Format("Should process returned false for reason: {0}", shouldProcessReason));
                    // Returning here ends this record without error and without output.
                    return;
                }
                WriteDebug(String.Format("Done with {0} deletion", strCmdLetName));
                LogUtility.WriteLog(String.Format("Done with {0} deletion", strCmdLetName));               
                RemoveHostGroup();
                WriteDebug(String.Format("Process ended successfully", strCmdLetName));
                LogUtility.WriteLog(String.Format("Process ended successfully", strCmdLetName));

            }
            catch (Exception exception)
            {
                LogUtility.WriteLog(eLogLevel.Error, "Add Host failed reason = " + exception.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(exception.Message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }
        }
        #endregion
           
        private void RemoveHostGroup()
        {
            LogUtility.WriteLog("RemoveHostGroup Enter");
            // The request carries a group with only its name set, plus the token from the base
            // cmdlet.
            SmUnRegisterHostGroupRequest request = new SmUnRegisterHostGroupRequest();
            SmHostGroup hostgroup = new SmHostGroup();
            hostgroup.Name = hostgroupName;
            request.HostGroup = hostgroup;
            request.UserOperationContext.User.Token = Token;
           SmUnRegisterHostGroupResponse response = ProxyFactory.HostGroupProxyManager.UnRegisterHostGroup(request);

            // A non-empty result message is treated as failure and ends the cmdlet with that
            // message; an empty or null message counts as success.
            if (response != null && !string.IsNullOrEmpty(response.Result._message))
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }

            if (response != null && !string.IsNullOrEmpty(response.Result._message))
            {
                WriteObject(response.Result._message);              
            }         
            LogUtility.WriteLog("RemoveHostGroup Exit");
        }       
       
    }
}

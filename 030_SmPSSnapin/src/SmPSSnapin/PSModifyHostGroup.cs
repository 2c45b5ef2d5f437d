/*
 * Updates a host group's description and type in the SMSQL repository and writes back the stored
 * result. ProcessRecord logs start and end around ModifyHostGroup and converts any exception into
 * one terminating error. ModifyHostGroup copies the three bound parameters into a new SmHostGroup,
 * attaches the session token and calls the host group proxy. It stops on a server message and
 * otherwise emits the group the server returns.
 */
using System;
using System.Management.Automation;
using SnapManager.SMSProxy;
using SnapMgrContracts;

using SMCoreContracts;
using SnapMgrCoreResource;
using SnapManager.PSModule;

namespace SmPSSnapin
{
    /// <summary>
    /// <para type="synopsis">Modifies a host group</para>
    /// <para type="synopsis">in SMSQL Repository.</para>
    /// <para type="description">Updates the description and type of the host group in</para>
    /// SMSQL Repository.
    /// </summary>
    public class PSModifyHostGroup : PSCmdLetBase
    {
        #region Cmdlet parameters

        /// <summary>
        /// Backing field of a mandatory parameter, so PowerShell binding rejects a missing or empty
        /// value before ModifyHostGroup trims it.
        /// </summary>
        private string hostgroupName;

        /// <summary>
        /// <para type="description">Name of the host group to modify</para>
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the host group to modify.")]
        public string HostGroupName
        {
            get { return hostgroupName; }
            set { hostgroupName = value; }
        }
        /// <summary>
        /// Parameter description of host group
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Description about the host group to add.")]
        public string Description { get; set; }

        /// <summary>
        /// Optional; when omitted, null is placed in the request unchanged, the same as an omitted
        /// Description.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Type of Group")]
        public string HostGroupType { get; set; }

        #endregion

        #region Overrides

        /// <summary>
        /// Execution starts here.
        /// </summary>
        protected override void ProcessRecord()
        {
            // A terminating error raised by ModifyHostGroup is also an exception, so it is caught
            // here, logged, and rethrown as a new terminating error carrying only the original
            // message.
            try
            {
                String strCmdLetName = this.MyInvocation.MyCommand.Name;
                WriteDebug(String.Format("Starting process", strCmdLetName));
                LogUtility.WriteLog(String.Format("Starting process", strCmdLetName));             
                ModifyHostGroup();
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
           
        /// <summary>
        /// Modify Host group Info 
        /// </summary>
        private void ModifyHostGroup()
        {
            LogUtility.WriteLog("ModifyHostGroup Enter");
            SmModifyHostGroupRequest request = new SmModifyHostGroupRequest();     
            SmHostGroup hostgroup = new SmHostGroup();
            // Only the name is trimmed, so "  Sales " is sent as "Sales" while the description and
            // type go out exactly as bound.
            hostgroup.Name = hostgroupName.Trim();
            hostgroup.HostGroupType = HostGroupType;
            hostgroup.Description = Description;
            request.HostGroup = hostgroup;
            request.UserOperationContext.User.Token = Token;
            SmModifyHostGroupResponse response = ProxyFactory.HostGroupProxyManager.ModifyHostGroup(request);

            // Any non-empty message in the result is read as failure and stops the cmdlet before
            // the returned group is written.
            if (response != null && !string.IsNullOrEmpty(response.Result._message))
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }

            // Writes one object, the group from the response rather than the copy built for the
            // request; a null response or null group writes nothing.
            if (response != null && response.HostGroup != null)
            {
                WriteObject(response.HostGroup);              
            }

            LogUtility.WriteLog("ModifyHostGroup Exit");
        }
        
       
    }
}

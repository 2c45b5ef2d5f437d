/*
 * Registers a host group with the remote service using the cmdlet's parameters, then writes the
 * group the service returns to the pipeline. ProcessRecord wraps RegisterHostGroup.
 * RegisterHostGroup builds the request from CreateHostGroup's object and the static
 * PSCmdLetBase.Token, then sends it through the host-group proxy. Any exception that reaches
 * ProcessRecord is logged and re-raised as a terminating error that keeps the original message.
 */
namespace SmPSSnapin
{
    using System;
    using System.Text;
    using System.Management.Automation;
    using SnapManager.PSModule;
    using SnapManager.SMSProxy;
    using SnapMgrContracts;
    using SMCoreContracts;
    using SnapMgrCoreResource;

    public class PSAddHostGroup : PSCmdLetBase
    {
        /// <summary>
        /// Backs HostGroupName and is stored untrimmed; the trimming happens only in
        /// CreateHostGroup.
        /// </summary>
        private string hostgroupName;

        /// <summary>
        /// Name of the host group to be registered.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the host group to add.")]
        public string HostGroupName
        {
            get { return hostgroupName; }
            set { hostgroupName = value; }
        }

        /// <summary>
        /// Description about the Host group to be registered.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Description about the host group to add.")]
        public string Description { get; set; }

        /// <summary>
        /// Passed through unchanged, so it stays null when the caller omits it.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Type of Group")]
        public string HostGroupType { get; set; }

        protected override void ProcessRecord()
        {
            try
            {
                string commandName = this.MyInvocation.MyCommand.Name;
                base.WriteDebug(String.Format("Starting process", commandName));
                LogUtility.WriteLog(String.Format("Starting process", commandName));
                this.RegisterHostGroup();
                base.WriteDebug(String.Format("Process ended successfully", commandName));
                LogUtility.WriteLog(String.Format("Process ended successfully", commandName));
            }
            catch (Exception ex)
            {
                // Only the exception message is kept; the new Exception built below carries no
                // inner exception or stack trace.
                LogUtility.WriteLog(eLogLevel.Error , "Add Host failed reason = " + ex.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED),
                    ErrorCategory.OpenError, this));
            }
        }

        private void RegisterHostGroup()
        {
            LogUtility.WriteLog("RegisterHostGroup Enter");
            SmRegisterHostGroupRequest request = new SmRegisterHostGroupRequest();
            request.HostGroup = CreateHostGroup();
            // The caller's identity comes from the token held statically on PSCmdLetBase, so every
            // cmdlet in the session sends the same one.
            request.UserOperationContext.User.Token = PSCmdLetBase.Token;
            SmRegisterHostGroupResponse response = ProxyFactory.HostGroupProxyManager.RegisterHostGroup(request);
            // A non-empty result message counts as failure even when a group came back. A null
            // response raises no error and simply writes nothing.
            if ((response != null) && (!string.IsNullOrEmpty(response.Result._message)))
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED),
                    ErrorCategory.OpenError, this));
            }
            if ((response != null) && (response.HostGroup != null))
            {
                WriteObject(response.HostGroup);
            }
            LogUtility.WriteLog("RgisterHost Exit");
        }

        private SmHostGroup CreateHostGroup()
        {
            // The name is trimmed, so " Finance " is registered as "Finance". Because
            // HostGroupName is mandatory, normal invocation supplies it and the Trim call has a
            // value to work on.
            return new SmHostGroup
            {
                Name = this.hostgroupName.Trim(),
                HostGroupType = this.HostGroupType,
                Description = this.Description
            };
        }
    }
}

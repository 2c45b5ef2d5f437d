/*
 * Implements Remove-SmResourceFromUser, which takes one or more named resources of a single type
 * away from a domain user. UnAssignResourcesToUser parses the user name and builds an
 * SmUnAssignResourceFromUserRequest with the static PSCmdLetBase Token. Only then does it ask
 * ShouldProcess, and it sends the request through ProxyFactory.RbacProxy.UnAssignResourceFromUser.
 * A non-empty server message, or any exception, ends the cmdlet with a terminating error.
 */
namespace SmPSSnapin
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Management.Automation;
    using System.Text;

    using SnapManager.PSModule;
    using SnapManager.SMSProxy;

    using SMCoreContracts;

    using SnapMgrCoreResource;

    using SnapMgrContracts;

    /// <summary>
    /// This command removes Resources from the User.
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, "SmResourceFromUser", SupportsShouldProcess = true)]
   public class PSUnAssignResourceToUser : PSCmdLetBase
    {
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the domain\\user.")]
        public string UserName { get; set; }

        /// <summary>
        /// Comma-separated names, each trimmed. Empty segments such as the middle of "a,,b" are
        /// kept as resources with empty names.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the Resources to be assigned, Allow comma seperated resources names")]
        public string ResourceNames { get; set; }

        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Type of the Resource, Possible values are StorageConnection,Policy,Plugin, Host, DataSet ")]
        public SmOperationAssignmentType ResourceType { get; set; } 
        
        #region ProcessRecord
        /// <summary>
        /// Start and end messages are written even when ShouldProcess is declined. Exceptions,
        /// including a malformed UserName, are logged at Error level and rethrown as a terminating
        /// error.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                string cmdletname = MyInvocation.MyCommand.Name;
                WriteDebug(string.Format("Starting process", cmdletname));
                LogUtility.WriteLog(string.Format("Starting process", cmdletname));
                UnAssignResourcesToUser();
                WriteDebug(string.Format("Process ended successfully", cmdletname));
                LogUtility.WriteLog(string.Format("Process ended successfully", cmdletname));
            }
            catch (Exception ex)
            {
                SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Error, "UnAssignResourcesToUser failed reason = " + ex.Message);
                ErrorRecord err = new ErrorRecord(new Exception(ex.Message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this);
                ThrowTerminatingError(err);
            }
        }

        /// <summary>
        /// The user name is validated before confirmation is asked. A malformed name therefore
        /// fails even under -WhatIf.
        /// </summary>
        private void UnAssignResourcesToUser()
        {
            SnapMgrContracts.LogUtility.WriteLog("UnAssignResourcesToUser Enter");
            SmUnAssignResourceFromUserRequest request = new SmUnAssignResourceFromUserRequest();
            SmUser smUser = new SmUser();
            if (!string.IsNullOrEmpty(UserName))
            {
                int index = UserName.IndexOf("\\");
                // An index of 0 (leading backslash) or -1 (no backslash) throws the
                // USER_DOMAIN_FORMAT message.
                if (index > 0)
                {
                    smUser.Domain = UserName.Substring(0, index);
                    smUser.Name = UserName.Substring(index + 1);
                }
                else
                {
                    throw new Exception(SnapMgrCoreResource.SnapMgrResourceAccessor.GetString
                        (SnapMgrCoreResource.MessageConstants.USER_DOMAIN_FORMAT));
                }
            }

            request.Users.Add(smUser);
            request.AssignmentObjectType = ResourceType;
            List<string> ResourceList = ResourceNames.Split(',').ToList();
            foreach (string resources in ResourceList)
            {
                SmObject resource = new SmObject();
                resource.Name = resources.Trim();
                request.Resources.Add(resource);
            }

            request.UserOperationContext.User.Token = SnapManager.PSModule.PSCmdLetBase.Token;

            // Declining returns before the proxy call, and also before the Exit log line, so the
            // log shows Enter with no Exit.
            if (!ShouldProcess(UserName))
            {
                return;
            }

            SmUnAssignResourceFromUserResponse response = ProxyFactory.RbacProxy.UnAssignResourceFromUser(request);
            // A non-empty result message is the only failure test; the error code is not examined
            // here.
            if (response != null && !string.IsNullOrEmpty(response.Result._message))
            {
                ErrorRecord err = new ErrorRecord(new Exception(response.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this);
                ThrowTerminatingError(err);
            }
            SnapMgrContracts.LogUtility.WriteLog("UnAssignResourcesToUser Exit");
        }

        #endregion ProcessRecord
     }
    }

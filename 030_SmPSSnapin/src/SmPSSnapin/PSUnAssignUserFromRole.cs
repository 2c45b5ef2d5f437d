/*
 * Removes one user from one role through the RBAC proxy after PowerShell's confirmation step, then
 * writes the role name and user name on success. ProcessRecord calls ShouldProcess first and
 * returns early when it declines. Otherwise UnAssignUserFromRole wraps the two names in a single
 * SmUserRoleInfo, adds it to the request with the shared PSCmdLetBase.Token and sends it. A
 * non-empty result message or any exception becomes a terminating error with the localized
 * operation-failed text.
 */
namespace SmPSSnapin
{
    using System;
    using System.Linq;
    using System.Management.Automation;
    using SnapManager.PSModule;
    using SnapMgrContracts;
    using SnapMgrHelper;
    using SMCoreContracts;

    /// <summary>
    /// Class to UnAssign a user from role.
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, "SmUserFromRole", SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.High, SupportsTransactions = false)]
    public class PSUnAssignUserFromRole : PSCmdLetBase
    {
        #region "Parameters"

        /// <summary>
        /// Gets or sets name of the User.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the user.")]
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets name of the role.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the Role.")]
        public string RoleName { get; set; }

        #endregion

        #region "Overrides"

        /// <summary>
        /// Implements cmdlet presentation logic.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                // Write command start to debug log
                string cmdletName = MyInvocation.MyCommand.Name;
                this.WriteDebug(string.Format("Starting process", cmdletName));
                SnapMgrContracts.LogUtility.WriteLog(string.Format("Starting process", cmdletName));
                // The reason out-parameter lets the log record why the action was declined, for
                // example WhatIf when the caller passed -WhatIf.
                ShouldProcessReason shouldProcessReason;
                var confirmationMessage = SnapMgrCoreResource.SnapMgrResourceAccessor.GetString("IDS_CMDLET_UNASSIGN_USER_FROM_ROLE");
                // The cmdlet declares ConfirmImpact.High, so under the default confirmation
                // preference PowerShell prompts here unless -Confirm:$false is given. -WhatIf
                // makes this return false, so the command logs the reason and returns before any
                // request is sent.
                if (!this.ShouldProcess(confirmationMessage, confirmationMessage, cmdletName, out shouldProcessReason))
                {
                    this.WriteDebug(string.Format("Should process returned false for reason: {0}", shouldProcessReason));
                    SnapMgrContracts.LogUtility.WriteLog(string.Format("Should process returned false for reason: {0}", shouldProcessReason));
                    return;
                }

                UnAssignUserFromRole();
                this.WriteDebug(string.Format("Process ended successfully", cmdletName));
                SnapMgrContracts.LogUtility.WriteLog(string.Format("Process ended successfully", cmdletName));
            }
            catch (Exception e)
            {
                SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Error, "UnAssignUserToRole failed reason = " + e.Message);
                this.ThrowTerminatingError(new ErrorRecord(new Exception(e.Message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }
        }

        #endregion

        #region "Inherits"

        /// <summary>
        /// Method to unassign a user from a Role
        /// </summary>
        private void UnAssignUserFromRole()
        {
            SnapMgrContracts.LogUtility.WriteLog("AssignUserToRole Enter");
            SMCoreContracts.SmUnassignUserFromRoleRequest request = new SMCoreContracts.SmUnassignUserFromRoleRequest();
            SMCoreContracts.SmRole role = new SMCoreContracts.SmRole();
            role.Name = RoleName;
            SMCoreContracts.SmUser user = new SMCoreContracts.SmUser();
            user.Name = UserName;
            SMCoreContracts.SmUserRoleInfo userRoleInfo = new SMCoreContracts.SmUserRoleInfo();
            userRoleInfo.Role = role;
            userRoleInfo.User = user;
            // The pair is added to the request's UserRoleInfos list, and the output step below
            // reads it back at index 0.
            request.UserRoleInfos.Add(userRoleInfo);
            request.UserOperationContext.User.Token = PSCmdLetBase.Token;
            SMCoreContracts.SmUnassignUserFromRoleResponse response = SnapManager.SMSProxy.ProxyFactory.RbacProxy.UnassignUserFromRole(request);

            // A non-empty message marks failure. That path raises a terminating error, which the
            // catch in ProcessRecord logs and raises again with the same message.
            if (response != null && !string.IsNullOrEmpty(response.Result._message))
            {
                this.ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }

            // Output also needs a zero error code. On success the role name and then the user name
            // are written as two separate strings, for example "role1" followed by "user1"; a null
            // response writes nothing.
            if (response != null && response.Result._errorCode == 0)
            {
                this.WriteObject(request.UserRoleInfos[0].Role.Name);
                this.WriteObject(request.UserRoleInfos[0].User.Name);
            }

            SnapMgrContracts.LogUtility.WriteLog("UnAssignUserToRole Exit");
        }
        #endregion
    }
}

/*
 * Removes one or more domain groups from a named role through the RBAC proxy. ProcessRecord first
 * asks for confirmation using a resource string, then calls the helper. The helper builds one
 * request holding a user-role entry for each comma-separated group name; every entry shares a
 * single role object and the given domain. It attaches the session token and sends the request. A
 * non-empty result message becomes a terminating error, and a success code writes a confirmation
 * string to the pipeline. Any exception is logged and re-raised as a terminating error that keeps
 * its message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Text;

using SMCoreContracts;
using SnapManager.SMSProxy;

using SnapManager.PSModule;
using SnapMgrContracts;
using SnapMgrCoreResource;

namespace SmPSSnapin
{
    /// <summary>
    /// <para type="synopsis">Unassigns a group from a role.</para>
    /// <para type="description">This cmdlet unassigns a group from a role.</para>
    /// <para type="link">Get-SmRole</para>
    /// <para type="link">Set-SmRole</para>
    /// <example>
    /// <para>
    /// PS C:\>Remove-SmGroupFromRole -RoleName BackupRestore -Group group1 -Domain domain1 
    /// </para>
    /// <para> 
    /// Detailed command-specific output if any.
    /// </para>
    /// <para>
    /// Unassigns group from a Role.
    /// </para>
    /// </example>
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, "SmGroupFromRole",
       SupportsShouldProcess = true,
       ConfirmImpact = ConfirmImpact.High,
       SupportsTransactions = false)]

    public class PSUnAssignGroupFromRole : PSCmdLetBase
    {
        #region parameters

        /// <summary>
        /// <para type="description">domain name.</para>
        /// </summary>
        [Parameter(
            Mandatory = true,
            ValueFromPipeline = false,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Name of the domain.")]
        public String Domain { get; set; }

        /// <summary>
        /// <para type="description">Name of the group.</para>
        /// </summary> 
        [Parameter(
            Mandatory = true,
            ValueFromPipeline = false,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Name of the group.")]
        public String Group { get; set; }

        /// <summary>
        /// <para type="description">Name of an Role.</para>
        /// </summary> 
        [Parameter(
            Mandatory = true,
            ValueFromPipeline = false,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Name of the Role.")]
        public String RoleName { get; set; }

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
                String commandName = MyInvocation.MyCommand.Name;

                //Debug & Verbose information
                WriteDebug(String.Format("Starting process", commandName));
                LogUtility.WriteLog(String.Format("Starting process", commandName));
                // Filled in by ShouldProcess and used only in the log lines written when the
                // operation does not go ahead.
                ShouldProcessReason reason = ShouldProcessReason.None;
                // The same resource string serves as both the action description and the warning
                // text; a null lookup is replaced by an empty string for the warning only.
                string confirmationMsg = SnapMgrCoreResource.SnapMgrResourceAccessor.GetString("IDS_CMDLET_UNASSIGN_GROUP_FROM_ROLE");

                // The cmdlet declares ConfirmImpact High, so under PowerShell's default confirm
                // preference this prompts. A false return, including under -WhatIf, ends the
                // record before any request is built or sent.
                if (!ShouldProcess(confirmationMsg, confirmationMsg != null ? confirmationMsg : "", commandName, out reason))
                {
                    WriteDebug(String.Format("Should process returned false for reason: {0}", reason));
                    LogUtility.WriteLog(String.Format("Should process returned false for reason: {0}", reason));
                    return;
                }
                UnAssignUserFromRole();

                //Debug & Verbose information
                WriteDebug(String.Format("Process ended successfully", commandName));
                LogUtility.WriteLog(String.Format("Process ended successfully", commandName));
            }
            catch (Exception ex)
            {
                // Any exception reaching here is logged at error level and re-raised as an
                // InvalidOperation terminating error that keeps only its message, not its type or
                // stack trace.
                LogUtility.WriteLog(eLogLevel.Error, "UnAssignGroupToRole failed reason = " + ex.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.InvalidOperation, this));

            }
        }

        private void UnAssignUserFromRole()
        {
            LogUtility.WriteLog("AssignGroupToRole Enter");

            SmUnassignUserFromRoleRequest request = new SmUnassignUserFromRoleRequest();

            // One role instance is shared by every entry added in the loop below.
            SmRole role = new SmRole();
            role.Name = RoleName;

            // Splits on commas, so "group1, group2" yields two entries, "group1" and "group2",
            // once trimmed below. A trailing comma, as in "group1,", yields a second entry with an
            // empty name, which is still added.
            List<string> groups = Group.Split(',').ToList<String>();
            foreach (string groupname in groups)
            {
                SmUserRoleInfo userRoleInfo = new SmUserRoleInfo();
                SmUser usr = new SmUser();
                usr.Name = groupname.Trim();
                // Every group takes the same Domain value, so groups from different domains need
                // separate calls.
                usr.Domain = Domain;

                userRoleInfo.Role = role;
                userRoleInfo.User = usr;

                request.UserRoleInfos.Add(userRoleInfo);
            }
            request.UserOperationContext.User.Token = Token;

            SmUnassignUserFromRoleResponse response = ProxyFactory.RbacProxy.UnassignGroupFromRole(request);

            // A non-empty message counts as failure whatever the error code, and it is checked
            // before the success test.
            if (response != null && !string.IsNullOrEmpty(response.Result._message))
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.InvalidOperation, this));
            }
            // If the response is null, or the code is not Succeeded with no message, nothing is
            // written and the cmdlet ends without output.
            if (response != null && response.Result._errorCode == (int)SmResultEnum.Succeeded)
            {
                WriteObject("Successfully UnAssigned Group From Role");
            }

            LogUtility.WriteLog("UnAssignGroupFromRole Exit");
        }

        #endregion
    }
}

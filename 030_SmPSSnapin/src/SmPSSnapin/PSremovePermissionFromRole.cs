/*
 * Detaches a list of permissions from one role through the RBAC proxy after a ShouldProcess
 * confirmation. ProcessRecord logs the start and asks ShouldProcess; with ConfirmImpact High it
 * normally prompts, and a refusal or -WhatIf returns without calling the server.
 * UnAssignPermissionFromRole parses each entry of Permissions as "Name,Code" into an
 * SmRoleAttribute. It places all of them in one SmRoleInfo for the role and sends that with the
 * session Token. Only a non-empty result message is surfaced, as a terminating error; success
 * writes nothing to the pipeline.
 */
using System;
using System.Management.Automation;
using System.Collections.Generic;
using SnapManager.SMSProxy;
using SnapManager.PSModule;
using SnapMgrCoreResource;
using SnapMgrContracts;
using SMCoreContracts;

namespace SmPSSnapin
{
    /// <summary>
    /// This cmdlet is used to unAssign Permission From Role 
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, "SmPermissionFromRole", SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.High,
          SupportsTransactions = false)]
    public class PSremovePermissionFromRole : PSCmdLetBase
    {
        /// <summary>
        /// It's Name of the Role.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "Name of the Role.")]
        public String RoleName { get; set; }

        /// <summary>
        /// It's Name of the Permisions to delete.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "Name of the Permisions to delete.")]
        public List<string> Permissions { get; set; }

        /// <summary>
        /// Removes the permissions from the role
        /// </summary>
        protected override void ProcessRecord()
        {
            // Parse failures, proxy failures and server messages all end in this catch and are
            // rethrown as one terminating error with the original message.
            try
            {
                string cmdName = MyInvocation.MyCommand.Name;

                WriteDebug(string.Format("Starting process", cmdName));

                LogUtility.WriteLog(string.Format("Starting process", cmdName));
                // reason is set by ShouldProcess; under -WhatIf the call returns false and reason
                // reports WhatIf.
                ShouldProcessReason reason = ShouldProcessReason.None;
                string caption = SnapMgrResourceAccessor.GetString("IDS_CMDLET_UNASSIGN_PERMISSION_FROM_ROLE");

                // ConfirmImpact High means that at the default confirm preference this call asks
                // the user first; answering No returns here without contacting the server.
                if (ShouldProcess(caption, caption, cmdName, out reason) == false)
                {
                    WriteDebug(string.Format("Should process returned false for reason: {0}", reason));
                    LogUtility.WriteLog(string.Format("Should process returned false for reason: {0}", reason));
                    return;
                }

                UnAssignPermissionFromRole();

                WriteDebug(string.Format("Process ended successfully", cmdName));
                LogUtility.WriteLog(string.Format("Process ended successfully", cmdName));
            }
            catch (Exception e)
            {
                LogUtility.WriteLog("UnAssignPermissionToRole failed reason = " + e.Message);

                this.ThrowTerminatingError(new ErrorRecord(new Exception(e.Message),
                        SnapMgrResourceAccessor.GetString
                        (MessageConstants.OPERATION_FAILED),
                        ErrorCategory.OperationStopped, this));
            }
        }

        /// <summary>
        /// Unassign Permission from Role
        /// </summary>
        private void UnAssignPermissionFromRole()
        {
            LogUtility.WriteLog("UnAssignPermissionToRole Enter");

            SmUnAssignPermissionFromRoleRequest request = new SmUnAssignPermissionFromRoleRequest();

            SmRole role = new SmRole();
            role.Name = this.RoleName;

            List<SmRoleAttribute> roleAttrib = new List<SmRoleAttribute>();
            // Each entry is read as "Name,Code". For example, "Host, read" splits into "Host" and
            // " read", and trimming gives Name Host and AttribCode read. Text after a second comma
            // is ignored, and an entry with no comma makes the index-1 lookup throw, which
            // ProcessRecord reports as a terminating error.
            foreach (string value in Permissions)
            {
                SmRoleAttribute roleAttribute = new SmRoleAttribute();
                // The code half is passed on as written; it is not checked against create, read,
                // update or delete here.
                string[] permissionValue = value.Split(',');
                if (permissionValue != null)
                {
                    roleAttribute.Name = permissionValue[0].Trim();
                    roleAttribute.AttribCode = permissionValue[1].Trim();
                }
                // Entries are kept in input order, and duplicates are sent as separate attributes.
                roleAttrib.Add(roleAttribute);
            }

            // All parsed attributes go into one SmRoleInfo for the single role, so the whole list
            // is unassigned in one request.
            SmRoleInfo roleInfo = new SmRoleInfo();
            roleInfo.Role = role;
            roleInfo.RoleAttributes = roleAttrib;
            request.RoleInfos.Add(roleInfo);
            // The session Token from PSCmdLetBase goes in the operation context, not in the
            // SmRoleInfo.
            request.UserOperationContext.User.Token = Token;

            SmUnAssignPermissionFromRoleResponse response = ProxyFactory.RbacProxy.UnAssignPermissionFromRole(request);
            // A non-empty message ends the command; the error code is not checked, and a null
            // response ends silently.
            if (response != null && string.IsNullOrEmpty(response.Result._message) == false)
            {
                this.ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message),
                        SnapMgrResourceAccessor.GetString
                        (MessageConstants.OPERATION_FAILED),
                        ErrorCategory.OperationStopped, this));
            }

            LogUtility.WriteLog("UnAssignPermissionToRole Exit");
        }
    }
}

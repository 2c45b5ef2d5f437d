/*
 * Fetches the permissions attached to one role by name and writes each returned SmRoleAttribute to
 * the pipeline. ProcessRecord wraps GetRoleAssignedPermission with logging and turns any exception
 * into a terminating error keyed by the localized OPERATION_FAILED text. GetRoleAssignedPermission
 * sends an SmRole carrying only the name, along with the session Token, through the RBAC proxy. A
 * non-empty result message ends the command; otherwise the attribute list is streamed item by
 * item.
 */
using System;
using System.Management.Automation;
using SnapManager.PSModule;
using SnapMgrCoreResource;
using SnapMgrContracts;
using SnapManager.SMSProxy;
using SMCoreContracts;

namespace SmPSSnapin
{
    /// <summary>
    /// This cmdlet is used to get the Role Assigned Permissions 
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "SmRoleAssignedPermission", SupportsShouldProcess = true)]
    public class PSGetRoleAssignedPermission : PSCmdLetBase
    {
        /// <summary>
        /// It's Name of the Role.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "Name of the Role.")]
        public String RoleName { get; set; }

        /// <summary>
        /// Gets the permissions assigned to the role
        /// </summary>
        protected override void ProcessRecord()
        {
            // Every exception raised while building or sending the request is logged at error
            // level and then rethrown as a terminating error carrying only its message.
            try
            {
                string cmdName = MyInvocation.MyCommand.Name;

                WriteDebug(string.Format("Starting process", cmdName));

                LogUtility.WriteLog(string.Format("Starting process", cmdName));
                GetRoleAssignedPermission();

                WriteDebug(string.Format("Process ended successfully", cmdName));
                LogUtility.WriteLog(string.Format("Process ended successfully", cmdName));
            }
            catch (Exception e)
            {
                LogUtility.WriteLog(eLogLevel.Error, "GetRoleAssignedPermission failed reason = " + e.Message);

                this.ThrowTerminatingError(new ErrorRecord(new Exception(e.Message),
                        SnapMgrResourceAccessor.GetString
                        (MessageConstants.OPERATION_FAILED),
                        ErrorCategory.OperationStopped, this));
            }
        }

        /// <summary>
        /// Get the permissions assigned to the role
        /// </summary>
        private void GetRoleAssignedPermission()
        {
            LogUtility.WriteLog("GetRoleAssignedPermission Enter");

            SmGetRoleAssignedPermissionsRequest request = new SmGetRoleAssignedPermissionsRequest();

            SmRole role = new SmRole();
            role.Name = this.RoleName;
            request.Role = role;
            // The Token from PSCmdLetBase travels in the operation context, not inside the SmRole.
            request.UserOperationContext.User.Token = Token;

            SmGetRoleAssignedPermissionsResponse response = ProxyFactory.RbacProxy.GetRoleAssignedPermissions(request);
            // Only a non-empty message is treated as failure; the error code is not consulted
            // here.
            if (response != null && string.IsNullOrEmpty(response.Result._message) == false)
            {
                this.ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message),
                        SnapMgrResourceAccessor.GetString
                        (MessageConstants.OPERATION_FAILED),
                        ErrorCategory.OperationStopped, this));
            }

            // A null response, null list or empty list ends with no output. Each SmRoleAttribute
            // is written as returned, without the PSRolePermission mapping used by
            // Get-SmRolePermissions.
            if (response != null && response.RoleAtributes != null && response.RoleAtributes.Count > 0)
            {
                foreach (SmRoleAttribute roleAttrib in response.RoleAtributes)
                {
                    WriteObject(roleAttrib);
                }
            }

            LogUtility.WriteLog("GetRoleAssignedPermission Exit");
        }
    }
}

/*
 * Changes a permission through the RBAC proxy; the permission is a Name paired with a code, one of
 * create, read, update or delete. On success it writes the attribute that was sent to the
 * pipeline. ProcessRecord logs, calls ModifyRolePermission, and turns any exception into a
 * terminating error keyed by the localized OPERATION_FAILED text. ModifyRolePermission checks the
 * code locally first, then sends a single attribute with the session Token. It fails on a
 * non-empty result message and emits output only for an error code of 0.
 */
using System;
using System.Management.Automation;
using SnapManager.SMSProxy;
using SnapManager.PSModule;
using SnapMgrCoreResource;
using SnapMgrContracts;
using SMCoreContracts;

namespace SmPSSnapin
{
    /// <summary>
    /// This cmdlet is used to Modify the Permission 
    /// </summary>
    public class PSModifyRolePermission : PSCmdLetBase
    {
        /// <summary>
        /// It's Name of the Permission like Host, DataSet, Policy etc.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "Name of the Permission like Host, DataSet, Policy etc.")]
        public String Name { get; set; }

        /// <summary>
        /// It's Permission Code 
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "Permission Code [create, read, update, delete.")]
        public String PermissionCode { get; set; }

        /// <summary>
        /// Modifies the permission
        /// </summary>
        protected override void ProcessRecord()
        {
            // Failures from the local code check, the request or the proxy all reach this catch
            // and become one terminating error; this log call passes no eLogLevel.
            try
            {
                string cmdName = MyInvocation.MyCommand.Name;

                WriteDebug(string.Format("Starting process", cmdName));

                LogUtility.WriteLog(string.Format("Starting process", cmdName));

                ModifyRolePermission();

                WriteDebug(string.Format("Process ended successfully", cmdName));
                LogUtility.WriteLog(string.Format("Process ended successfully", cmdName));
            }
            catch (Exception e)
            {
                LogUtility.WriteLog("ModifyRolePermission failed reason = " + e.Message);

                this.ThrowTerminatingError(new ErrorRecord(new Exception(e.Message),
                        SnapMgrResourceAccessor.GetString
                        (MessageConstants.OPERATION_FAILED),
                        ErrorCategory.OperationStopped, this));
            }
        }

        /// <summary>
        /// Modify the permission
        /// </summary>
        private void ModifyRolePermission()
        {
            LogUtility.WriteLog("ModifyRolePermission Enter");

            // Comparison is on the lowercased value, so "DELETE" passes and is sent in its
            // original casing, while any other word throws before the server is contacted.
            if (this.PermissionCode.ToLower() != "create" && this.PermissionCode.ToLower() != "read" &&
                this.PermissionCode.ToLower() != "update" && this.PermissionCode.ToLower() != "delete")
            {
                throw new Exception(SnapMgrResourceAccessor.GetString("IDS_CMDLET_ROLE_PERMISSIONCODE_INVALID"));
            }

            SmModifyPermissionRequest request = new SmModifyPermissionRequest();

            SmRoleAttribute roleAttrib = new SmRoleAttribute();
            roleAttrib.Name = this.Name;
            roleAttrib.AttribCode = this.PermissionCode;
            // This request takes a single RoleAttribute, whereas the add and delete requests
            // append to a RoleAttributes list.
            request.RoleAttribute = roleAttrib;
            request.UserOperationContext.User.Token = Token;

            SmModifyPermissionResponse response = ProxyFactory.RbacProxy.ModifyPermission(request);
            // A non-empty message counts as failure even with an error code of 0; a null response
            // skips both checks and produces no output.
            if (response != null && string.IsNullOrEmpty(response.Result._message) == false)
            {
                this.ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message),
                        SnapMgrResourceAccessor.GetString
                        (MessageConstants.OPERATION_FAILED),
                        ErrorCategory.OperationStopped, this));
            }

            if (response != null && response.Result._errorCode == 0)
            {
                // Emits the attribute as sent in the request, not a value read back from the
                // response.
                WriteObject(request.RoleAttribute);
            }

            LogUtility.WriteLog("ModifyRolePermission Exit");
        }
    }
}

/*
 * Deletes a permission, identified by Name and PermissionCode, through the RBAC proxy after asking
 * ShouldProcess for consent. ProcessRecord logs the start, then stops quietly if ShouldProcess
 * declines. Otherwise it calls RemoveRolePermission, and any exception becomes a terminating error
 * keyed by the localized OPERATION_FAILED text. RemoveRolePermission sends a one-item attribute
 * list with the session Token. It surfaces only a non-empty result message and writes nothing to
 * the pipeline on success.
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
    /// This cmdlet is used to Remove the Permission 
    /// </summary>
    public class PSRemoveRolePermission : PSCmdLetBase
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
            HelpMessage = "Permission Code.")]
        public String PermissionCode { get; set; }

        /// <summary>
        /// Removes the permission
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                string cmdName = MyInvocation.MyCommand.Name;

                WriteDebug(string.Format("Starting process", cmdName));

                LogUtility.WriteLog(string.Format("Starting process", cmdName));
                // ShouldProcess fills reason through its out parameter; under -WhatIf, for
                // example, the call returns false and reason reports WhatIf.
                ShouldProcessReason reason = ShouldProcessReason.None;
                // The localized caption is passed as both the verbose description and the
                // confirmation warning text.
                string caption = SnapMgrResourceAccessor.GetString("IDS_CMDLET_ROLEPERMISSION_REMOVE");

                // Declining returns before any server call, and the return is not treated as an
                // error, so the command simply ends without output.
                if (ShouldProcess(caption, caption, cmdName, out reason) == false)
                {
                    WriteDebug(string.Format("Should process returned false for reason: {0}", reason));
                    LogUtility.WriteLog(string.Format("Should process returned false for reason: {0}", reason));
                    return;
                }

                RemoveRolePermission();

                WriteDebug(string.Format("Process ended successfully", cmdName));
                LogUtility.WriteLog(string.Format("Process ended successfully", cmdName));
            }
            catch (Exception e)
            {
                LogUtility.WriteLog("RemoveRolePermission failed reason = " + e.Message);

                this.ThrowTerminatingError(new ErrorRecord(new Exception(e.Message),
                        SnapMgrResourceAccessor.GetString
                        (MessageConstants.OPERATION_FAILED),
                        ErrorCategory.OperationStopped, this));
            }
        }

        /// <summary>
        /// Remove the permission
        /// </summary>
        private void RemoveRolePermission()
        {
            LogUtility.WriteLog("RemoveRolePermission Enter");

            SmDeletePermissionRequest request = new SmDeletePermissionRequest();

            SmRoleAttribute roleAttrib = new SmRoleAttribute();
            roleAttrib.Name = this.Name;
            // PermissionCode is sent as given; this command does not compare it against create,
            // read, update and delete as the add and modify commands do.
            roleAttrib.AttribCode = this.PermissionCode;
            request.RoleAttributes.Add(roleAttrib);
            request.UserOperationContext.User.Token = Token;
            SmDeletePermissionResponse response = ProxyFactory.RbacProxy.DeletePermission(request);

            // Success produces no pipeline output; only a non-empty server message is surfaced, as
            // a terminating error.
            if (response != null && string.IsNullOrEmpty(response.Result._message) == false)
            {
                this.ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message),
                        SnapMgrResourceAccessor.GetString
                        (MessageConstants.OPERATION_FAILED),
                        ErrorCategory.OperationStopped, this));
            }

            LogUtility.WriteLog("RemoveRolePermission Exit");
        }
    }
}

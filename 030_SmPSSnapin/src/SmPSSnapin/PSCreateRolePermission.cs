/*
 * Adds a permission through the RBAC proxy and writes the attribute list that was sent to the
 * pipeline; the permission is a Name paired with one of the codes create, read, update or delete.
 * ProcessRecord logs, calls CreateRolePermission, and turns any exception into a terminating error
 * whose id is the localized OPERATION_FAILED text. CreateRolePermission checks the code locally
 * before any call. It then builds a one-item request stamped with the session Token and inspects
 * the response's Result: a non-empty message ends the command, and output is emitted only for an
 * error code of 0.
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
    /// This cmdlet is used to Add the Permission 
    /// </summary>
    public class PSCreateRolePermission : PSCmdLetBase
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
        /// Creates the permission
        /// </summary>
        protected override void ProcessRecord()
        {
            // Every failure, including the invalid-code exception thrown below, lands in the catch
            // and is rethrown as a terminating error that carries only the original message text.
            try
            {
                string cmdName = MyInvocation.MyCommand.Name;

                WriteDebug(string.Format("Starting process", cmdName));

                LogUtility.WriteLog(string.Format("Starting process", cmdName));

                CreateRolePermission();

                WriteDebug(string.Format("Process ended successfully", cmdName));
                LogUtility.WriteLog(string.Format("Process ended successfully", cmdName));
            }
            catch (Exception e)
            {
                LogUtility.WriteLog(eLogLevel.Error, "Add Role failed reason = " + e.Message);

                this.ThrowTerminatingError(new ErrorRecord(new Exception(e.Message),
                        SnapMgrResourceAccessor.GetString
                        (MessageConstants.OPERATION_FAILED),
                        ErrorCategory.OperationStopped, this));
            }
        }

        /// <summary>
        /// Create the permission
        /// </summary>
        private void CreateRolePermission()
        {
            LogUtility.WriteLog("CreateRolePermission Enter");

            // Each comparison lowercases first, so "Read" passes and is sent with its original
            // casing, while "write" fails here without any call to the server.
            if (this.PermissionCode.ToLower() != "create" && this.PermissionCode.ToLower() != "read" && 
                this.PermissionCode.ToLower() != "update" && this.PermissionCode.ToLower() != "delete")
            {
                throw new Exception(SnapMgrResourceAccessor.GetString("IDS_CMDLET_ROLE_PERMISSIONCODE_INVALID"));                    
            }

            SmAddPermissionRequest request = new SmAddPermissionRequest();

            SmRoleAttribute roleAttrib = new SmRoleAttribute();
            roleAttrib.Name = this.Name;
            roleAttrib.AttribCode = this.PermissionCode;
            request.RoleAttributes.Add(roleAttrib);
            // The session Token from PSCmdLetBase travels in the request's operation context
            // rather than in the role attribute.
            request.UserOperationContext.User.Token = Token;
            SmAddPermissionResponse response = ProxyFactory.RbacProxy.AddPermission(request);

            // A non-empty message counts as failure even when the error code is 0; a null response
            // skips both checks, so the command then ends with no output and no error.
            if (response != null && string.IsNullOrEmpty(response.Result._message) == false)
            {
                this.ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message),
                        SnapMgrResourceAccessor.GetString
                        (MessageConstants.OPERATION_FAILED),
                        ErrorCategory.OperationStopped, this));
            }

            if (response != null && response.Result._errorCode == 0)
            {
                // Emits the request's own attribute list, i.e. what was sent, not anything read
                // back from the response.
                WriteObject(request.RoleAttributes);
            }

            LogUtility.WriteLog("CreateRolePermission Exit");
        }
    }
}

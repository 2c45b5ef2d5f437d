/*
 * Lists permissions and writes each one to the pipeline as a PSRolePermission with PermissionName
 * and PermissionCode properties. ProcessRecord wraps GetRolePermission with logging and turns any
 * exception into a terminating error keyed by the localized OPERATION_FAILED text.
 * GetRolePermission sends the optional Name in an SmRoleAttribute with the session Token through
 * the RBAC proxy. It stops on a non-empty result message and maps each returned attribute only
 * when the error code is 0.
 */
using System;
using System.Management.Automation;
using SnapMgrContracts;
using SnapManager.SMSProxy;
using SMCoreContracts;
using SnapManager.PSModule;
using SnapMgrCoreResource;

namespace SmPSSnapin
{
    /// <summary>
    /// This cmdlet is used to return the permissions 
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "SmRolePermissions", SupportsShouldProcess = true)]
    public class PSGetRolePermission : PSCmdLetBase
    {
        /// <summary>
        /// It's Name of the Permission like Host, DataSet, Policy etc.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "Name of the Permission like Host, DataSet, Policy etc.")]
        public String Name { get; set; }

        /// <summary>
        /// Gets the permissions
        /// </summary>
        protected override void ProcessRecord()
        {
            // Exceptions from the request, the proxy or the mapping loop are all logged at error
            // level and rethrown as one terminating error.
            try
            {
                string cmdName = MyInvocation.MyCommand.Name;

                WriteDebug(string.Format("Starting process", cmdName));

                LogUtility.WriteLog(string.Format("Starting process", cmdName));
                GetRolePermission();

                WriteDebug(string.Format("Process ended successfully", cmdName));
                LogUtility.WriteLog(string.Format("Process ended successfully", cmdName));
            }
            catch (Exception e)
            {
                LogUtility.WriteLog(eLogLevel.Error, "GetRolePermission failed reason = " + e.Message);

                this.ThrowTerminatingError(new ErrorRecord(new Exception(e.Message),
                        SnapMgrResourceAccessor.GetString
                        (MessageConstants.OPERATION_FAILED),
                        ErrorCategory.OperationStopped, this));
            }
        }

        /// <summary>
        /// Get the permissions
        /// </summary>
        private void GetRolePermission()
        {
            LogUtility.WriteLog("GetRolePermission Enter");

            SmGetPermissionRequest request = new SmGetPermissionRequest();

            SmRoleAttribute roleAttrib = new SmRoleAttribute();
            // Name is optional, so when the parameter is omitted the attribute is sent with a null
            // Name.
            roleAttrib.Name = this.Name;
            request.RoleAttribute = roleAttrib;
            request.UserOperationContext.User.Token = Token;

            SmGetPermissionResponse response = ProxyFactory.RbacProxy.GetPermission(request);
            // A non-empty message ends the command before any output, regardless of the error
            // code.
            if (response != null && string.IsNullOrEmpty(response.Result._message) == false)
            {
                this.ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message),
                        SnapMgrResourceAccessor.GetString
                        (MessageConstants.OPERATION_FAILED),
                        ErrorCategory.OperationStopped, this));
            }

            // Output needs both an empty message (checked above) and an error code of 0; a null
            // response yields nothing.
            if (response != null && response.Result._errorCode == 0)
            {
                foreach (SmRoleAttribute attrib in response.RoleAttributes)
                {
                    // Maps Name to PermissionName and AttribCode to PermissionCode, so an
                    // attribute with Name Host and AttribCode read appears as PermissionName Host,
                    // PermissionCode read.
                    PSRolePermission rolePermission = new PSRolePermission();
                    rolePermission.PermissionCode = attrib.AttribCode;
                    rolePermission.PermissionName = attrib.Name;
                    WriteObject(rolePermission);
                }
            }

            LogUtility.WriteLog("GetRolePermission Exit");
        }
    }

    /// <summary>
    /// Output shape for GetRolePermission. It has no logic of its own, and both properties are
    /// copied from SmRoleAttribute fields.
    /// </summary>
    public class PSRolePermission
    {
        public String PermissionName
        {
            get;
            set;
        }

        public String PermissionCode
        {
            get;
            set;
        }
    }
}

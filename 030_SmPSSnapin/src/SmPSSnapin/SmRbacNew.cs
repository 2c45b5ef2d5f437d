/*
 * Defines four commands for role-based access: granting permissions to a role, assigning a user to
 * a role, adding a user to a tenant, and assigning a domain group to a role. Each ProcessRecord
 * logs, calls one private method and turns any exception into a terminating error that keeps the
 * exception message. Each private method builds a request, copies the shared PSCmdLetBase token
 * into its user operation context, sends it through ProxyFactory.RbacProxy and checks the result
 * in two steps. A non-empty result message is fatal, and an error code of zero writes names read
 * back from the request, not the response, to the pipeline. The group command first asks the
 * service to validate the group and domain before any role change.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SnapManager.Client.PSModule;
using SnapManager.SMSProxy;
using System.Management.Automation;
using SnapManager.PSModule;
using SnapMgrCoreResource;
using SMCoreContracts;
using SnapMgrContracts;

namespace SmPSSnapin
{
    #region Powershell cmdlet Add-SmPermissionToRole

    /// <summary>
    /// Add-SmPermissionToRole sends one role together with permission attributes parsed from the
    /// Permissions strings. On success it echoes the role name and each permission name.
    /// </summary>
    [Cmdlet("Add", "SmPermissionToRole", SupportsShouldProcess = true)]
    public class PSPermissionToRole : PSCmdLetBase
    {
        #region Cmdlet Parameters

        /// <summary>
        /// Name of the Role.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the Role.")]
        public string RoleName { get; set; }

        /// <summary>
        /// Permissions as "name, code" pairs.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the Permision and Permission Code [ Host, create].")]
        public List<string> Permissions { get; set; }

        #endregion Cmdlet Parameters

        #region Cmdlet Overrides

        /// <summary>
        /// Processes the records
        /// </summary>
        protected override void ProcessRecord()
        {          
            // Any exception from AssignPermissionToRole lands in the catch below and becomes a
            // terminating error, including one caused by a malformed permission entry.
            try
            {
                string commandName = MyInvocation.MyCommand.Name;
                WriteDebug(string.Format("Starting process", commandName));
                LogUtility.WriteLog(string.Format("Starting process", commandName));

                AssignPermissionToRole();

                WriteDebug(string.Format("Process ended successfully", commandName));
                LogUtility.WriteLog(string.Format("Process ended successfully", commandName));
            }
            catch (Exception e)
            {
                LogUtility.WriteLog(eLogLevel.Error, "AssignPermissionToRole failed reason = " + e.Message);
                // The ErrorRecord keeps only the message text. The OPERATION_FAILED resource
                // string is its error id, and this cmdlet is its target object.
                ThrowTerminatingError(new ErrorRecord(new Exception(e.Message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));
            }
        }

        #endregion Cmdlet Overrides

        #region Cmdlet Method

        /// <summary>
        /// Assign Permission to Role
        /// </summary>
        private void AssignPermissionToRole()
        {
            LogUtility.WriteLog("AssignPermissionToRole Enter");
            SmAssignPermissionToRoleRequest permissionToRoleRequest = new SmAssignPermissionToRoleRequest();

            SmRole role = new SmRole();
            role.Name = this.RoleName;

            // One SmRoleAttribute is built per Permissions entry, in the order given. An empty
            // list sends the role with no attributes, and the output is then only the role name.
            List<SmRoleAttribute> eachpermission = new List<SmRoleAttribute>();
            foreach (string roles in this.Permissions)
            {
                SmRoleAttribute eachRoleAttribute = new SmRoleAttribute();
                // Each entry is split on commas and both parts are trimmed, so "Host, create"
                // gives Name "Host" and AttribCode "create". Parts past the second are ignored:
                // "a,b,c" gives Name "a" and AttribCode "b". An entry with no comma makes
                // strArray[1] throw IndexOutOfRangeException, which ends the command through
                // ProcessRecord's catch before anything is sent.
                string[] strArray = roles.Split(',');
                if (strArray != null)
                {
                    eachRoleAttribute.Name = strArray[0].Trim();
                    eachRoleAttribute.AttribCode = strArray[1].Trim();
                }
                eachpermission.Add(eachRoleAttribute);
            }
            SmRoleInfo eachRoleInfo = new SmRoleInfo();
            eachRoleInfo.Role = role;
            eachRoleInfo.RoleAttributes = eachpermission;
            // Only one SmRoleInfo is added here. The success output below reads it back at index
            // 0.
            permissionToRoleRequest.RoleInfos.Add(eachRoleInfo);
            permissionToRoleRequest.UserOperationContext.User.Token = PSCmdLetBase.Token;

            SmAssignPermissionToRoleResponse permissionToRoleResponse = ProxyFactory.RbacProxy.AssignPermissionToRole(permissionToRoleRequest);
            // A non-empty message is fatal even when the error code is zero. A null response skips
            // both checks, so the command ends with neither output nor error.
            if (permissionToRoleResponse != null && !string.IsNullOrEmpty(permissionToRoleResponse.Result._message))
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(permissionToRoleResponse.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));

            }
            // On success the role name is written first and then each attribute name, all taken
            // from the request as sent. For example, role R with Permissions "Host, create" and
            // "Policy, read" writes R, Host, Policy.
            if (permissionToRoleResponse != null && permissionToRoleResponse.Result._errorCode == 0)
            {
                WriteObject(permissionToRoleRequest.RoleInfos[0].Role.Name);
                foreach (SmRoleAttribute attr in permissionToRoleRequest.RoleInfos[0].RoleAttributes)
                    WriteObject(attr.Name);
            }
            LogUtility.WriteLog("AssignPermissionToRole Exit");
        }

        #endregion Cmdlet Methods
    }

    #endregion Powershell cmdlet Add-SmPermissionToRole

    #region Powershell cmdlet AddsmUserRole

    /// <summary>
    /// Add-SmUserToRole sends a single user and role pair by name. On success it echoes the role
    /// name and then the user name.
    /// </summary>
    [Cmdlet("Add", "SmUserToRole", SupportsShouldProcess = true)]
    public class PSAssignUserToRole : PSCmdLetBase
    {
        #region Cmdlet Parameters

        /// <summary>
        /// Name of the user.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the user.")]
        public string UserName { get; set; }

        /// <summary>
        /// Name of the Role.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the Role.")]
        public string RoleName { get; set; }







        #endregion Cmdlet Parameters

        #region Cmdlet Overrides

        /// <summary>
        /// Processes the records
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                string commandName = MyInvocation.MyCommand.Name;
                WriteDebug(string.Format("Starting process", commandName));
                LogUtility.WriteLog(string.Format("Starting process", commandName));

                AssignUserToRole();
                WriteDebug(string.Format("Process ended successfully", commandName));
                LogUtility.WriteLog(string.Format("Process ended successfully", commandName));
            }
            catch (Exception e)
            {
                LogUtility.WriteLog(eLogLevel.Error, "AssignUserToRole failed reason = " + e.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(e.Message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));
            }
        }

        #endregion Cmdlet Overrides

        #region Cmdlet Method

        /// <summary>
        /// Assign the user to Role
        /// </summary>
        private void AssignUserToRole()
        {
            LogUtility.WriteLog("AssignUserToRole Enter");
            SmAssignUserToRoleRequest assignUserToRoleRequest = new SmAssignUserToRoleRequest();
            SmRole role = new SmRole();
            role.Name = this.RoleName;
            SmUser user = new SmUser();
            user.Name = this.UserName;
            SmUserRoleInfo userRoleInfo = new SmUserRoleInfo();
            userRoleInfo.Role = role;
            userRoleInfo.User = user;
            // Only one SmUserRoleInfo is added. The output reads it back at index 0.
            assignUserToRoleRequest.UserRoleInfos.Add(userRoleInfo);
            assignUserToRoleRequest.UserOperationContext.User.Token = PSCmdLetBase.Token;

            SmAssignUserToRoleResponse assignUserToRoleResponse = ProxyFactory.RbacProxy.AssignUserToRole(assignUserToRoleRequest);
            // The check has the same two steps as the permission command. Any message is a
            // terminating error, and only error code zero writes output; a null response produces
            // neither.
            if (assignUserToRoleResponse != null && !string.IsNullOrEmpty(assignUserToRoleResponse.Result._message))
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(assignUserToRoleResponse.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));

            }
            if (assignUserToRoleResponse != null && assignUserToRoleResponse.Result._errorCode == 0)
            {
                WriteObject(assignUserToRoleRequest.UserRoleInfos[0].Role.Name);
                WriteObject(assignUserToRoleRequest.UserRoleInfos[0].User.Name);
            }
            LogUtility.WriteLog("AssignUserToRole Exit");
        }

        #endregion Cmdlet Methods
    }

    #endregion Powershell cmdlet AddsmUserRole

    #region Powershell cmdlet Add-smUserToTenant

    /// <summary>
    /// Adds a user to a tenant by name, optionally marking the user as tenant admin. On success it
    /// echoes the tenant name and then the user name.
    /// </summary>
    public class PSAssignUserToTenant : PSCmdLetBase
    {
        #region Cmdlet Parameters

        /// <summary>
        /// Name of the user.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the user.")]
        public string UserName { get; set; }

        /// <summary>
        /// Name of the Tenant.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the Tenant.")]
        public string TenantName { get; set; }

        /// <summary>
        /// Whether the user is a tenant admin.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Tenant Admin.")]
        public SwitchParameter TenantAdmin { get; set; }

        bool? tenantAdmin;

        #endregion Cmdlet Parameters

        #region Cmdlet Overrides

        /// <summary>
        /// Processes the records
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                string commandName = MyInvocation.MyCommand.Name;
                WriteDebug(string.Format("Starting process", commandName));
                LogUtility.WriteLog(string.Format("Starting process", commandName));

                AssignUserToTenant();

                WriteDebug(string.Format("Process ended successfully", commandName));
                LogUtility.WriteLog(string.Format("Process ended successfully", commandName));
            }
            catch (Exception e)
            {
                LogUtility.WriteLog(eLogLevel.Error, "AssignUserToTenant failed reason = " + e.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(e.Message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));
            }
        }

        #endregion Cmdlet Overrides

        #region Cmdlet Method

        /// <summary>
        /// Assign the user to tenant
        /// </summary>
        private void AssignUserToTenant()
        {
            LogUtility.WriteLog("AssignUserToTenant Enter");
            SmAddUserToTenantRequest addUserToTenantRequest = new SmAddUserToTenantRequest();
            SmTenant tenant = new SmTenant();
            tenant.Name = TenantName;

            SmUser user = new SmUser();
            user.Name = UserName;
            // Casting the switch yields IsPresent, so omitting -TenantAdmin sends false and
            // supplying it sends true.
            user.TenantAdmin = (bool)TenantAdmin;
            addUserToTenantRequest.User = user;
            addUserToTenantRequest.Tenant = tenant;
            addUserToTenantRequest.UserOperationContext.User.Token = PSCmdLetBase.Token;

            SmAddUserToTenantResponse addUserToTenantResponse = ProxyFactory.RbacProxy.AddUserToTenant(addUserToTenantRequest);
            // A non-empty message is fatal regardless of error code. A null response ends quietly
            // with no output.
            if (addUserToTenantResponse != null && !string.IsNullOrEmpty(addUserToTenantResponse.Result._message))
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(addUserToTenantResponse.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));

            }
            // Output comes from the request: the tenant name first, then the user name.
            if (addUserToTenantResponse != null && addUserToTenantResponse.Result._errorCode == 0)
            {
                WriteObject(addUserToTenantRequest.Tenant.Name);
                WriteObject(addUserToTenantRequest.User.Name);
            }
            LogUtility.WriteLog("AssignUserToTenant Exit");
        }

        #endregion Cmdlet Methods
    }

    #endregion Powershell cmdlet Add-SmUserToTenant

    #region Powershell cmdlet Add-SmGroupToRole

    /// <summary>
    /// Add-SmGroupToRole validates a domain group with the service and then assigns it to a role
    /// through the group-specific proxy operation. It reuses the user-to-role request types, with
    /// the group carried in the user fields.
    /// </summary>
    [Cmdlet("Add", "SmGroupToRole", SupportsShouldProcess = true)]
    public class PSAssignGroupoRole : PSCmdLetBase
    {
        #region Cmdlet Parameters

        /// <summary>
        /// Name of the domain.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the domain.")]
        public string Domain { get; set; }

        /// <summary>
        /// Name of the group.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the group.")]
        public string Group { get; set; }

        /// <summary>
        /// Name of the Role.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the Role.")]
        public string RoleName { get; set; }
        #endregion Cmdlet Parameters

        #region Cmdlet Overrides

        /// <summary>
        /// Processes the records
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                string commandName = MyInvocation.MyCommand.Name;
                WriteDebug(string.Format("Starting process", commandName));
                LogUtility.WriteLog(string.Format("Starting process", commandName));

                // This call reaches the class's own private method, which performs both the group
                // validation and the AssignGroupToRole call.
                AssignUserToRole();

                WriteDebug(string.Format("Process ended successfully", commandName));
                LogUtility.WriteLog(string.Format("Process ended successfully", commandName));
            }
            catch (Exception e)
            {
                LogUtility.WriteLog(eLogLevel.Error, "AssignGroupToRole failed reason = " + e.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(e.Message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));
            }
        }

        #endregion Cmdlet Overrides

        #region Cmdlet Methods

        /// <summary>
        /// Validate the group and assign it to the Role
        /// </summary>
        private void AssignUserToRole()
        {
            LogUtility.WriteLog("AssignGroupToRole Enter");

            // The validation request is filled field by field. Group sets the Group object type
            // and Name, and Domain sets the Domain location type and Location; an empty value
            // skips its branch, so that part is sent unset.
            SmValidateUserObjectRequest UserObjectRequest = new SmValidateUserObjectRequest();

            if (!string.IsNullOrEmpty(Group))
            {
                UserObjectRequest.UserObjectType = SmUserGroupObjectType.Group;
                UserObjectRequest.Name = Group;
            }
            if (!string.IsNullOrEmpty(this.Domain))
            {
                UserObjectRequest.DomainComputerObjectType = SmDomainComputerObjectType.Domain;
                UserObjectRequest.Location = this.Domain;
            }
            SmValidateUserObjectResponse UserObjectResponse = ProxyFactory.RbacProxy.ValidateUserObject(UserObjectRequest);

            // A failed validation is reported by a non-zero error code and thrown as a plain
            // exception. ProcessRecord logs it and turns it into a terminating error before any
            // role assignment is requested. A null validation response lets the assignment go
            // ahead.
            if (UserObjectResponse != null && UserObjectResponse.Result._errorCode != 0)
                throw new Exception(UserObjectResponse.Result._message);

            SmAssignUserToRoleRequest assignUserToRoleRequest = new SmAssignUserToRoleRequest();
            SmRole role = new SmRole();
            role.Name = this.RoleName;
            SmUser user = new SmUser();
            // The group travels in the user fields: Name carries the group and Domain carries the
            // domain, both exactly as passed to the validation step.
            user.Name = this.Group;
            user.Domain = this.Domain;
            SmUserRoleInfo userRoleInfo = new SmUserRoleInfo();
            userRoleInfo.Role = role;
            userRoleInfo.User = user;
            assignUserToRoleRequest.UserRoleInfos.Add(userRoleInfo);
            assignUserToRoleRequest.UserOperationContext.User.Token = PSCmdLetBase.Token;

            // This calls the group operation but uses the same request and response types as
            // Add-SmUserToRole, so the result checks below match that command.
            SmAssignUserToRoleResponse assignUserToRoleResponse = ProxyFactory.RbacProxy.AssignGroupToRole(assignUserToRoleRequest);
            if (assignUserToRoleResponse != null && !string.IsNullOrEmpty(assignUserToRoleResponse.Result._message))
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(assignUserToRoleResponse.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));

            }
            // On success the command writes the role name and then the group name, both read back
            // from the request.
            if (assignUserToRoleResponse != null && assignUserToRoleResponse.Result._errorCode == 0)
            {
                WriteObject(assignUserToRoleRequest.UserRoleInfos[0].Role.Name);
                WriteObject(assignUserToRoleRequest.UserRoleInfos[0].User.Name);
            }
            LogUtility.WriteLog("AssignUserToRole Exit");
        }

        #endregion Cmdlet Methods
    }

    #endregion Powershell cmdlet Add-SmGroupToRole
}

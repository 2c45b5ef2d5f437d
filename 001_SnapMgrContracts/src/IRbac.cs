using System.Security;
using System.ServiceModel;
using System.ServiceModel.Web;
using SMCoreContracts;

namespace SnapMgrContracts
{
	/// <summary>
	/// SM Role-Based Access Control services.
	/// </summary>
	[ServiceContract]
	public interface IRbac
    {
		#region Management Services

		/// <summary>
		/// Create Run As account
		/// </summary>
		[OperationContract]
		[WebInvoke(UriTemplate = "CreateRunAsAccount", Method = "POST")]
		SmCreateRunAsAccountResponse CreateRunAsAccount(SmCreateRunAsAccountRequest request);

        /// <summary>
        /// Modify existing Run As account
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ModifyRunAsAccount", Method = "POST")]
        SmModifyRunAsAccountResponse ModifyRunAsAccount(SmModifyRunAsAccountRequest request);

        /// <summary>
        /// Delete existing Run As account
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DeleteRunAsAccount", Method = "POST")]
        SmDeleteRunAsAccountResponse DeleteRunAsAccount(SmDeleteRunAsAccountRequest request);


		/// <summary>
		/// Retrieve the details of Run As account
		/// </summary>
		[OperationContract]
        [WebInvoke(UriTemplate = "GetRunAsAccount", Method = "POST")]
        SmGetRunAsAccountResponse GetRunAsAccount(SmGetRunAsAccountRequest request);

		/// <summary>
		/// Authenticate given user credentials
		/// </summary>
		[OperationContract]
        [WebInvoke(UriTemplate = "Login", Method = "POST")]
        SmLoginResponse Login(SmLoginRequest request);


		/// <summary>
		/// Record login of the given user credentials
		/// </summary>
		/// <returns>Return the login results</returns>
		[OperationContract]
        [WebInvoke(UriTemplate = "RecordLogin", Method = "POST")]
        SmLoginResponse RecordLogin(SmLoginRequest request);


		/// <summary>
		/// Get SM roles assigned to the given user.
		/// </summary>
		[OperationContract]
        [WebInvoke(UriTemplate = "GetRolesByUser", Method = "POST")]
        SmGetRolesByUserResponse GetRolesByUser(SmGetRolesByUserRequest request);

		#endregion

		#region Permission/Role Definition/Assignment Services

		/// <summary>
		/// Create SnapManager Permission.
		/// </summary>
		[OperationContract]
        [WebInvoke(UriTemplate = "AddPermission", Method = "POST")]
        SmAddPermissionResponse AddPermission(SmAddPermissionRequest request);

        /// <summary>
        /// Returns SnapManager Permission details.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetPermission", Method = "POST")]
        SmGetPermissionResponse GetPermission(SmGetPermissionRequest request);

        /// <summary>
        /// Modify SnapManager Permission.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ModifyPermission", Method = "POST")]
        SmModifyPermissionResponse ModifyPermission(SmModifyPermissionRequest request);

		/// <summary>
		/// Delete Existing  SnapManager Permission.
		/// </summary>
		[OperationContract]
        [WebInvoke(UriTemplate = "DeletePermission", Method = "POST")]
        SmDeletePermissionResponse DeletePermission(SmDeletePermissionRequest request);


		/// <summary>
		/// Create SnapManager Role.
		/// </summary>
		[OperationContract]
        [WebInvoke(UriTemplate = "CreateRole", Method = "POST")]
        SmCreateRoleResponse CreateRole(SmCreateRoleRequest request);

        /// <summary>
        /// Modify SnapManager Role.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ModifyRole", Method = "POST")]
        SmModifyRoleResponse ModifyRole(SmModifyRoleRequest request);

		/// <summary>
		/// Get details of  SnapManager Role.
		/// </summary>
		[OperationContract]
        [WebInvoke(UriTemplate = "GetRole", Method = "POST")]
        SmGetRoleResponse GetRole(SmGetRoleRequest request);

		/// <summary>
		/// Delete Existing  SnapManager Role.
		/// </summary>
		[OperationContract]
        [WebInvoke(UriTemplate = "DeleteRole", Method = "POST")]
        SmDeleteRoleResponse DeleteRole(SmDeleteRoleRequest request);

		/// <summary>
		/// Asssing permission to SnapManager Role.
		/// </summary>
		[OperationContract]
        [WebInvoke(UriTemplate = "AssignPermissionToRole", Method = "POST")]
        SmAssignPermissionToRoleResponse AssignPermissionToRole(SmAssignPermissionToRoleRequest request);

		/// <summary>
		/// Unassign Permission from SnapManager Role.
		/// </summary>
		[OperationContract]
        [WebInvoke(UriTemplate = "UnAssignPermissionFromRole", Method = "POST")]
        SmUnAssignPermissionFromRoleResponse UnAssignPermissionFromRole(SmUnAssignPermissionFromRoleRequest request);

		/// <summary>
		/// Assign SnapManager Role to User/Group
		/// </summary>
		[OperationContract]
        [WebInvoke(UriTemplate = "AssignUserToRole", Method = "POST")]
        SmAssignUserToRoleResponse AssignUserToRole(SmAssignUserToRoleRequest request);

		/// <summary>
		/// Unassign  SnapManager Role
		/// </summary>
		[OperationContract]
        [WebInvoke(UriTemplate = "UnassignUserFromRole", Method = "POST")]
        SmUnassignUserFromRoleResponse UnassignUserFromRole(SmUnassignUserFromRoleRequest request);

		/// <summary>
		/// Get details of SnapManager Role assignement to user/group
		/// </summary>
		[OperationContract]
        [WebInvoke(UriTemplate = "GetAssignedUsers", Method = "POST")]
        SmGetAssignedUsersResponse GetAssignedUsers(SmGetAssignedUsersRequest request);

		/// <summary>
        /// Get list of assigned roles for user
		/// </summary>
		[OperationContract]
        [WebInvoke(UriTemplate = "GetAssignedRoles", Method = "POST")]
        SmGetAssignedRolesResponse GetAssignedRoles(SmGetAssignedRolesRequest request);

		/// <summary>
		/// This function returns all the assigned permissions for the user
		/// </summary>
		[OperationContract]
        [WebInvoke(UriTemplate = "GetUserAssignedPermissions", Method = "POST")]
        SmGetUserAssignedPermissionsResponse GetUserAssignedPermissions(SmGetUserAssignedPermissionsRequest request);

		/// <summary>
		/// This function returns all assigned permission to provided role.
		/// </summary>
		[OperationContract]
        [WebInvoke(UriTemplate = "GetRoleAssignedPermissions", Method = "POST")]
        SmGetRoleAssignedPermissionsResponse GetRoleAssignedPermissions(SmGetRoleAssignedPermissionsRequest request);

        #endregion

        #region Authorization/Validation Services

        /// <summary>
        /// Verify if requested user has enought permission to performed specified operation.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "IsOperationAuthorized", Method = "POST")]
        SmIsOperationAuthorizedResponse IsOperationAuthorized(SmIsOperationAuthorizedRequest request);

        /// <summary>
        /// Verify if requested user has enough permission to a specified object
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "IsObjectAuthorized", Method = "POST")]
        SmIsObjectAuthorizedResponse IsObjectAuthorized(SmIsObjectAuthorizedRequest request);

        /// <summary>
        /// Get user permissions for specified object
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetObjectPermissions", Method = "POST")]
        SmGetObjectPermissionsResponse GetObjectPermissions(SmGetObjectPermissionsRequest request);

        /// <summary>
        /// Assign resource to user to create a user specific security for an object
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AssignResourceToUser", Method = "POST")]
        SmAssignResourceToUserResponse AssignResourceToUser(SmAssignResourceToUserRequest request);

        /// <summary>
        /// Get a list of users which have security on a specified object.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetObjectAssignedUsers", Method = "POST")]
        SmGetObjectAssignedUsersResponse GetObjectAssignedUsers(SmGetObjectAssignedUsersRequest request);

        /// <summary>
        /// Unassign the user permission set for an specified object
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UnAssignResourceFromUser", Method = "POST")]
        SmUnAssignResourceFromUserResponse UnAssignResourceFromUser(SmUnAssignResourceFromUserRequest request);

		#endregion

		#region Multi Tenant Services

		/// <summary>
		/// This function create a new SnapManager Tenant
		/// </summary>
		[OperationContract]
        [WebInvoke(UriTemplate = "CreateTenant", Method = "POST")]
        SmCreateTenantResponse CreateTenant(SmCreateTenantRequest request);

		/// <summary>
		/// This function deletes an existing tenant
		/// </summary>
		[OperationContract]
        [WebInvoke(UriTemplate = "DeleteTenant", Method = "POST")]
        SmDeleteTenantResponse DeleteTenant(SmDeleteTenantRequest request);

		/// <summary>
		/// Modify an existing Tenant.
		/// </summary>
		[OperationContract]
        [WebInvoke(UriTemplate = "ModifyTenant", Method = "POST")]
        SmModifyTenantResponse ModifyTenant(SmModifyTenantRequest request);

		/// <summary>
		/// This function include  users to an existing SnapManager Tenant
		/// </summary>
		[OperationContract]
        [WebInvoke(UriTemplate = "AddUserToTenant", Method = "POST")]
        SmAddUserToTenantResponse AddUserToTenant(SmAddUserToTenantRequest request);

		/// <summary>
		/// This function method to get  SnapManager Tenant details
		/// </summary>
		[OperationContract]
        [WebInvoke(UriTemplate = "GetTenant", Method = "POST")]
        SmGetTenantResponse GetTenant(SmGetTenantRequest request);

		#endregion

        #region SnapManager Core Authentication Services

        /// <summary>
        /// This method returns authentication details for the given object
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetObjectAuthentication", Method = "POST")]
        SmAuthResponse GetObjectAuthentication(SmAuthRequest request);


        /// <summary>
        /// Set authentication for the provided object
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SetObjectAuthentication", Method = "POST")]
        SmAuthResponse SetObjectAuthentication(SmAuthRequest request);


        /// <summary>
        /// Remove authentication for the given object
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "RemoveObjectAuthentication", Method = "POST")]
        SmAuthResponse RemoveObjectAuthentication(SmAuthRequest request);


        #endregion


        #region Other Services

        /// <summary>
        /// Check if requested user has adequet rights to passed operation on given collection
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "IsUserAuthorized", Method = "POST")]
        bool IsUserAuthorized(SmUserOperationContext request);


        /// <summary>
        /// This function sets role collection for operation context
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SetRoleCollection", Method = "POST")]
        SmSetRoleCollectionResponse SetRoleCollection(SmSetRoleCollectionRequest request);

        /// <summary>
        /// Function validate user with the operation context.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ValidateUserObject", Method = "POST")]
        SmValidateUserObjectResponse ValidateUserObject(SmValidateUserObjectRequest request);

		#endregion

		#region AD Group Services

		/// <summary>
		/// Reuses the user assignment request and response types, so group results arrive in
		/// SmGetAssignedUsersResponse.
		/// </summary>
		[OperationContract]
        [WebInvoke(UriTemplate = "GetAssignedGroups", Method = "POST")]
        SmGetAssignedUsersResponse GetAssignedGroups(SmGetAssignedUsersRequest request);

        /// <summary>
        /// Get list of groups wrt given domain
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetGroupsByDomain", Method = "POST")]
        SmGetGroupsByDomainResponse GetGroupsByDomain(SmGetGroupsByDomainRequest request);

        /// <summary>
        /// The user counterpart of GetGroupsByDomain; both look up directory entries by domain.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetUsersByDomain", Method = "POST")]
        SmGetUsersByDomainResponse GetUsersByDomain(SmGetUsersByDomainRequest request);

        /// <summary>
        /// Assign AD Group to SnapManager Role.
        /// </summary>
        [OperationContract]
		[WebInvoke(UriTemplate = "AssignGroupToRole", Method = "POST")]
		SmAssignUserToRoleResponse AssignGroupToRole(SmAssignUserToRoleRequest request);

        /// <summary>
        /// Unassign SnapManager Group
        /// </summary>
        [OperationContract]
		[WebInvoke(UriTemplate = "UnassignGroupFromRole", Method = "POST")]
		SmUnassignUserFromRoleResponse UnassignGroupFromRole(SmUnassignUserFromRoleRequest request);

		/// <summary>
		/// Create new role from an existing role
		/// </summary>
		[OperationContract]
		[WebInvoke(UriTemplate = "CopyRole", Method = "POST")]
		SmCopyRoleResponse CopyRole(SmCopyRoleRequest request);

		#endregion

		#region User Validation Service

		/// <summary>
		/// Validates a user request against SmValidateUserAuthRequest; kept apart from
		/// ValidateUserObject, which checks the operation context.
		/// </summary>
		[OperationContract]
		[WebInvoke(UriTemplate = "ValidateUserRequest", Method = "POST")]
		SmValidateUserAuthResponse ValidateUserRequest(SmValidateUserAuthRequest request);

		#endregion
	}
}

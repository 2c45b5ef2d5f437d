/*
 * Forwards role-based access control operations from the IRbac interface to a remote REST service.
 * Every operation except IsUserAuthorized builds its target address from three things: the
 * request, the service name held in RbacSVC, and an operation name identical to the method's own
 * name. It then posts the request through RestAdapter.Invoke and returns what Invoke yields, typed
 * per operation. The static ServiceManager.UseWebService flag is read on every call. When it is
 * false, nothing is sent and the method returns null. The only state is the readonly service name,
 * so nothing changes on an instance between calls and calls may come in any order.
 */
namespace SnapManager.SMSProxy {
    using System.ServiceModel;

    using SnapMgrContracts;
    using SnapMgrHelper;

    using SMCoreContracts;
    using static ServiceLocator;

    /// <summary>
    /// Implements IRbac as a thin client: no method keeps data between calls or alters the request,
    /// so any validation or authorization outcome comes from the remote service or from
    /// RestAdapter. A new IRbac member follows the same steps: null check, ConfigureURL with its
    /// own operation name, flag check, then a logged POST.
    /// </summary>
    internal class RbacProxy : IRbac
    {
        /// <summary>
        /// Service name that every method here passes to ConfigureURL, so editing it moves all
        /// operations to another service at once. It is a readonly instance field, so it cannot
        /// change between calls on the same proxy.
        /// </summary>
        private readonly string RbacSVC = "RbacService.svc";

        /// <summary>
        /// Posts a login request and returns the login response from the server, or null when web
        /// service mode is off.
        /// </summary>
        public SmLoginResponse Login(SmLoginRequest request)
        {
            // Starts empty so the variable is definitely assigned even when request is null, which
            // C# requires before url is read in the logging and Invoke lines below.
            string url = string.Empty;
            // ConfigureURL receives the request object itself, so it is called only when there is
            // one; a null request leaves url as the empty string.
            if (request != null)
            {
                // For a request r this evaluates ConfigureURL(r, "RbacService.svc", "Login"). In
                // most methods here the operation name is the only argument that differs.
                url = RestAdapter.ConfigureURL(request, RbacSVC, "Login");
            }

            // Stays null when the flag below is false; no other path assigns it, so null is the
            // whole result of a call made with web service mode off.
            SmLoginResponse response = null;
            // Read anew on each call rather than cached, so changing the flag elsewhere affects
            // the next operation on an existing proxy.
            if (ServiceManager.UseWebService)
            {
                // Logging the URL before the call leaves a record of the target even if Invoke
                // then fails.
                LogUtility.WriteLog("Invoking Service with : " + url);
                // The type arguments fix the request type sent and the response type returned.
                // Every operation in the class uses the POST verb, lookups included.
                response = RestAdapter.Invoke<SmLoginRequest, SmLoginResponse>(request, "POST", url);
                // Reached only when Invoke returns without throwing. No method here catches
                // exceptions, so a failure inside Invoke propagates to the caller and this second
                // log line is not written.
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Routes to the "AddPermission" operation with SmAddPermissionRequest in and
        /// SmAddPermissionResponse out. With web service mode off, null is returned and no
        /// permission is sent anywhere.
        /// </summary>
        public SmAddPermissionResponse AddPermission(SmAddPermissionRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "AddPermission");
            }

            SmAddPermissionResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmAddPermissionRequest, SmAddPermissionResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Although it only reads, this lookup goes out with the POST verb like every other
        /// operation here. It returns SmGetPermissionResponse, or null when UseWebService is false.
        /// </summary>
        public SmGetPermissionResponse GetPermission(SmGetPermissionRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "GetPermission");
            }

            SmGetPermissionResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmGetPermissionRequest, SmGetPermissionResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Removal is requested through the "DeletePermission" operation. When the flag is off,
        /// nothing is removed remotely and null comes back, so the result must be checked to know
        /// whether the call went out at all.
        /// </summary>
        public SmDeletePermissionResponse DeletePermission(SmDeletePermissionRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "DeletePermission");
            }

            SmDeletePermissionResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmDeletePermissionRequest, SmDeletePermissionResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// For a request r, the URL is ConfigureURL(r, "RbacService.svc", "CreateRole"), and r
        /// itself is handed to Invoke with "POST" to yield an SmCreateRoleResponse.
        /// </summary>
        public SmCreateRoleResponse CreateRole(SmCreateRoleRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "CreateRole");
            }

            SmCreateRoleResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmCreateRoleRequest, SmCreateRoleResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Built like CreateRole and differs only in the operation name and the contract types; the
        /// two methods share no state, so calling one never affects the other locally.
        /// </summary>
        public SmModifyRoleResponse ModifyRole(SmModifyRoleRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "ModifyRole");
            }

            SmModifyRoleResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmModifyRoleRequest, SmModifyRoleResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Returns the role lookup result as SmGetRoleResponse, or null without contacting the
        /// server when UseWebService is false.
        /// </summary>
        public SmGetRoleResponse GetRole(SmGetRoleRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "GetRole");
            }

            SmGetRoleResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmGetRoleRequest, SmGetRoleResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Sends the role removal to the "DeleteRole" operation; a null request skips ConfigureURL
        /// and leaves the address empty.
        /// </summary>
        public SmDeleteRoleResponse DeleteRole(SmDeleteRoleRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "DeleteRole");
            }

            SmDeleteRoleResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmDeleteRoleRequest, SmDeleteRoleResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Operation name "AssignPermissionToRole" is passed verbatim to ConfigureURL, so renaming
        /// the method must not change this string unless the remote operation changes too.
        /// </summary>
        public SmAssignPermissionToRoleResponse AssignPermissionToRole(SmAssignPermissionToRoleRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "AssignPermissionToRole");
            }

            SmAssignPermissionToRoleResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmAssignPermissionToRoleRequest, SmAssignPermissionToRoleResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// The operation string keeps the capital A of "UnAssign", while UnassignUserFromRole uses
        /// a lower-case a. Each string copies its method name exactly, so this casing must be kept
        /// as is.
        /// </summary>
        public SmUnAssignPermissionFromRoleResponse UnAssignPermissionFromRole(SmUnAssignPermissionFromRoleRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "UnAssignPermissionFromRole");
            }

            SmUnAssignPermissionFromRoleResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmUnAssignPermissionFromRoleRequest, SmUnAssignPermissionFromRoleResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Its request and response types are also used by AssignGroupToRole, which differs only in
        /// the operation name passed to ConfigureURL. A change to either contract type affects both
        /// methods.
        /// </summary>
        public SmAssignUserToRoleResponse AssignUserToRole(SmAssignUserToRoleRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "AssignUserToRole");
            }

            SmAssignUserToRoleResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmAssignUserToRoleRequest, SmAssignUserToRoleResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Uses lower-case "Unassign" in its operation name. Its contract types are shared with
        /// UnassignGroupFromRole, so the two calls differ only in the URL built for them.
        /// </summary>
        public SmUnassignUserFromRoleResponse UnassignUserFromRole(SmUnassignUserFromRoleRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "UnassignUserFromRole");
            }

            SmUnassignUserFromRoleResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmUnassignUserFromRoleRequest, SmUnassignUserFromRoleResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// SmGetAssignedUsersRequest and SmGetAssignedUsersResponse are also used by
        /// GetAssignedGroups; only the operation name "GetAssignedUsers" tells the two calls apart.
        /// </summary>
        public SmGetAssignedUsersResponse GetAssignedUsers(SmGetAssignedUsersRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "GetAssignedUsers");
            }

            SmGetAssignedUsersResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmGetAssignedUsersRequest, SmGetAssignedUsersResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Posts to "GetAssignedRoles" and returns SmGetAssignedRolesResponse, or null when web
        /// service mode is off.
        /// </summary>
        public SmGetAssignedRolesResponse GetAssignedRoles(SmGetAssignedRolesRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "GetAssignedRoles");
            }

            SmGetAssignedRolesResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmGetAssignedRolesRequest, SmGetAssignedRolesResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Queries the permissions assigned to a user through "GetUserAssignedPermissions". The
        /// response comes back untouched from Invoke, with no filtering or merging in the proxy.
        /// </summary>
        public SmGetUserAssignedPermissionsResponse GetUserAssignedPermissions(SmGetUserAssignedPermissionsRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "GetUserAssignedPermissions");
            }

            SmGetUserAssignedPermissionsResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmGetUserAssignedPermissionsRequest, SmGetUserAssignedPermissionsResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Role counterpart of GetUserAssignedPermissions, with its own request and response types
        /// and the operation name "GetRoleAssignedPermissions".
        /// </summary>
        public SmGetRoleAssignedPermissionsResponse GetRoleAssignedPermissions(SmGetRoleAssignedPermissionsRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "GetRoleAssignedPermissions");
            }

            SmGetRoleAssignedPermissionsResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmGetRoleAssignedPermissionsRequest, SmGetRoleAssignedPermissionsResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Posts to "ModifyPermission". Like AddPermission and DeletePermission, it performs no
        /// local check before sending, so the request goes out exactly as the caller built it.
        /// </summary>
        public SmModifyPermissionResponse ModifyPermission(SmModifyPermissionRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "ModifyPermission");
            }

            SmModifyPermissionResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmModifyPermissionRequest, SmModifyPermissionResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// The answer arrives inside SmIsOperationAuthorizedResponse. Because null is returned when
        /// UseWebService is false, a caller has no answer at all in that case and cannot read any
        /// field.
        /// </summary>
        public SmIsOperationAuthorizedResponse IsOperationAuthorized(SmIsOperationAuthorizedRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "IsOperationAuthorized");
            }

            SmIsOperationAuthorizedResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmIsOperationAuthorizedRequest, SmIsOperationAuthorizedResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Object-level counterpart of IsOperationAuthorized, posted to "IsObjectAuthorized". It
        /// returns null under the same flag rule rather than any default decision.
        /// </summary>
        public SmIsObjectAuthorizedResponse IsObjectAuthorized(SmIsObjectAuthorizedRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "IsObjectAuthorized");
            }

            SmIsObjectAuthorizedResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmIsObjectAuthorizedRequest, SmIsObjectAuthorizedResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Fetches permissions tied to an object through "GetObjectPermissions"; the proxy adds
        /// nothing to the response it passes back.
        /// </summary>
        public SmGetObjectPermissionsResponse GetObjectPermissions(SmGetObjectPermissionsRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "GetObjectPermissions");
            }

            SmGetObjectPermissionsResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmGetObjectPermissionsRequest, SmGetObjectPermissionsResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Tenant creation goes to the "CreateTenant" operation under the same service name as the
        /// role and permission calls, so all of them share one endpoint base.
        /// </summary>
        public SmCreateTenantResponse CreateTenant(SmCreateTenantRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "CreateTenant");
            }

            SmCreateTenantResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmCreateTenantRequest, SmCreateTenantResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Posts to "DeleteTenant"; with the flag off, null is returned and no tenant is touched
        /// remotely.
        /// </summary>
        public SmDeleteTenantResponse DeleteTenant(SmDeleteTenantRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "DeleteTenant");
            }

            SmDeleteTenantResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmDeleteTenantRequest, SmDeleteTenantResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Sends SmModifyTenantRequest to "ModifyTenant" and returns SmModifyTenantResponse, or
        /// null when web service mode is off.
        /// </summary>
        public SmModifyTenantResponse ModifyTenant(SmModifyTenantRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "ModifyTenant");
            }

            SmModifyTenantResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmModifyTenantRequest, SmModifyTenantResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Posts to "AddUserToTenant". There is no matching removal method in this class, so that
        /// step, if any, happens elsewhere.
        /// </summary>
        public SmAddUserToTenantResponse AddUserToTenant(SmAddUserToTenantRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "AddUserToTenant");
            }

            SmAddUserToTenantResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmAddUserToTenantRequest, SmAddUserToTenantResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Reads a tenant through "GetTenant"; a null request still reaches the flag check, with
        /// url left empty.
        /// </summary>
        public SmGetTenantResponse GetTenant(SmGetTenantRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "GetTenant");
            }

            SmGetTenantResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmGetTenantRequest, SmGetTenantResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Posts to "AssignResourceToUser"; its removal counterpart below keeps the capital A in
        /// "UnAssign".
        /// </summary>
        public SmAssignResourceToUserResponse AssignResourceToUser(SmAssignResourceToUserRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "AssignResourceToUser");
            }

            SmAssignResourceToUserResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmAssignResourceToUserRequest, SmAssignResourceToUserResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// The operation name is "UnAssignResourceFromUser" with a capital A, matching the method
        /// name character for character.
        /// </summary>
        public SmUnAssignResourceFromUserResponse UnAssignResourceFromUser(SmUnAssignResourceFromUserRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "UnAssignResourceFromUser");
            }

            SmUnAssignResourceFromUserResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmUnAssignResourceFromUserRequest, SmUnAssignResourceFromUserResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Lists the users tied to an object via "GetObjectAssignedUsers", returning
        /// SmGetObjectAssignedUsersResponse.
        /// </summary>
        public SmGetObjectAssignedUsersResponse GetObjectAssignedUsers(SmGetObjectAssignedUsersRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "GetObjectAssignedUsers");
            }

            SmGetObjectAssignedUsersResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmGetObjectAssignedUsersRequest, SmGetObjectAssignedUsersResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Creates a run-as account through "CreateRunAsAccount". The request object is passed
        /// unchanged to both ConfigureURL and Invoke, so anything it carries reaches RestAdapter in
        /// full.
        /// </summary>
        public SmCreateRunAsAccountResponse CreateRunAsAccount(SmCreateRunAsAccountRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "CreateRunAsAccount");
            }

            SmCreateRunAsAccountResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmCreateRunAsAccountRequest, SmCreateRunAsAccountResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Posts to "ModifyRunAsAccount" and returns its typed response, or null with the flag off.
        /// </summary>
        public SmModifyRunAsAccountResponse ModifyRunAsAccount(SmModifyRunAsAccountRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "ModifyRunAsAccount");
            }

            SmModifyRunAsAccountResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmModifyRunAsAccountRequest, SmModifyRunAsAccountResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Sends run-as account removal to "DeleteRunAsAccount", with no local confirmation or
        /// check before the POST.
        /// </summary>
        public SmDeleteRunAsAccountResponse DeleteRunAsAccount(SmDeleteRunAsAccountRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "DeleteRunAsAccount");
            }

            SmDeleteRunAsAccountResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmDeleteRunAsAccountRequest, SmDeleteRunAsAccountResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Reads run-as account data through "GetRunAsAccount" and returns
        /// SmGetRunAsAccountResponse.
        /// </summary>
        public SmGetRunAsAccountResponse GetRunAsAccount(SmGetRunAsAccountRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "GetRunAsAccount");
            }

            SmGetRunAsAccountResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmGetRunAsAccountRequest, SmGetRunAsAccountResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Shares SmAuthRequest and SmAuthResponse with SetObjectAuthentication and
        /// RemoveObjectAuthentication. The same request object therefore yields three different
        /// URLs, one per operation name, and callers must pick the method that matches the intended
        /// operation.
        /// </summary>
        public SmAuthResponse GetObjectAuthentication(SmAuthRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "GetObjectAuthentication");
            }

            SmAuthResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmAuthRequest, SmAuthResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Same contract types as GetObjectAuthentication, posted to "SetObjectAuthentication";
        /// only this name separates a write from the read.
        /// </summary>
        public SmAuthResponse SetObjectAuthentication(SmAuthRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "SetObjectAuthentication");
            }

            SmAuthResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmAuthRequest, SmAuthResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Third user of SmAuthRequest, posted to "RemoveObjectAuthentication"; a response comes
        /// back as SmAuthResponse like its two siblings.
        /// </summary>
        public SmAuthResponse RemoveObjectAuthentication(SmAuthRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "RemoveObjectAuthentication");
            }

            SmAuthResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmAuthRequest, SmAuthResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Posts to "SetRoleCollection" and returns SmSetRoleCollectionResponse, or null when web
        /// service mode is off.
        /// </summary>
        public SmSetRoleCollectionResponse SetRoleCollection(SmSetRoleCollectionRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "SetRoleCollection");
            }

            SmSetRoleCollectionResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmSetRoleCollectionRequest, SmSetRoleCollectionResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Validation is done remotely through "ValidateUserObject"; the proxy only relays the
        /// result, or null when the flag is false.
        /// </summary>
        public SmValidateUserObjectResponse ValidateUserObject(SmValidateUserObjectRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "ValidateUserObject");
            }

            SmValidateUserObjectResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmValidateUserObjectRequest, SmValidateUserObjectResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Reuses the GetAssignedUsers request and response types but posts to "GetAssignedGroups",
        /// so the response type name alone does not show whether users or groups were asked for.
        /// </summary>
        public SmGetAssignedUsersResponse GetAssignedGroups(SmGetAssignedUsersRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "GetAssignedGroups");
            }

            SmGetAssignedUsersResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmGetAssignedUsersRequest, SmGetAssignedUsersResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Posts to "GetRolesByUser". This differs from GetAssignedRoles in both contract types and
        /// operation name, though both return role information.
        /// </summary>
        public SmGetRolesByUserResponse GetRolesByUser(SmGetRolesByUserRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "GetRolesByUser");
            }

            SmGetRolesByUserResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmGetRolesByUserRequest, SmGetRolesByUserResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Takes and returns the AssignUserToRole types; only the operation name
        /// "AssignGroupToRole" changes what the server is asked to do.
        /// </summary>
        public SmAssignUserToRoleResponse AssignGroupToRole(SmAssignUserToRoleRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "AssignGroupToRole");
            }

            SmAssignUserToRoleResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmAssignUserToRoleRequest, SmAssignUserToRoleResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Reuses the UnassignUserFromRole types with the operation name "UnassignGroupFromRole",
        /// keeping the lower-case "Unassign" of its user counterpart.
        /// </summary>
        public SmUnassignUserFromRoleResponse UnassignGroupFromRole(SmUnassignUserFromRoleRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "UnassignGroupFromRole");
            }

            SmUnassignUserFromRoleResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmUnassignUserFromRoleRequest, SmUnassignUserFromRoleResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Posts to "CopyRole" and returns SmCopyRoleResponse. Any copy is made remotely, and no
        /// role data passes through local state.
        /// </summary>
        public SmCopyRoleResponse CopyRole(SmCopyRoleRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "CopyRole");
            }

            SmCopyRoleResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmCopyRoleRequest, SmCopyRoleResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// The operation name is "ValidateUserRequest", taken from the method name rather than from
        /// the SmValidateUserAuthRequest type name it sends.
        /// </summary>
        public SmValidateUserAuthResponse ValidateUserRequest(SmValidateUserAuthRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "ValidateUserRequest");
            }

            SmValidateUserAuthResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmValidateUserAuthRequest, SmValidateUserAuthResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Uses the same SmLoginRequest and SmLoginResponse as Login, but the operation name
        /// "RecordLogin" sends it to a different remote operation.
        /// </summary>
        public SmLoginResponse RecordLogin(SmLoginRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "RecordLogin");
            }
            SmLoginResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmLoginRequest, SmLoginResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }
            return response;
        }

        /// <summary>
        /// Authorization is decided by the server for each call it receives; this proxy does not
        /// serve a separate check.
        /// </summary>
        public bool IsUserAuthorized(SmUserOperationContext request)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Posts to "GetGroupsByDomain" and returns SmGetGroupsByDomainResponse, or null when web
        /// service mode is off.
        /// </summary>
        public SmGetGroupsByDomainResponse GetGroupsByDomain(SmGetGroupsByDomainRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "GetGroupsByDomain");
            }
            SmGetGroupsByDomainResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmGetGroupsByDomainRequest, SmGetGroupsByDomainResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }
            return response;
        }

        /// <summary>
        /// User counterpart of GetGroupsByDomain, posted to "GetUsersByDomain" under the same null,
        /// flag and logging steps as every other forwarding method here.
        /// </summary>
        public SmGetUsersByDomainResponse GetUsersByDomain(SmGetUsersByDomainRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, RbacSVC, "GetUsersByDomain");
            }
            SmGetUsersByDomainResponse response = null;
            if (ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmGetUsersByDomainRequest, SmGetUsersByDomainResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }
            return response;
        }
    }
}

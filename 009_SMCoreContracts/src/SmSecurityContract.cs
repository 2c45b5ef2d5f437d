/*
 * Declares the messages for login and for role and permission management, together with the role,
 * role-attribute and user-role shapes they carry. Each operation pairs an SmRequest subclass with
 * an SmResponse subclass; permissions travel as SmRoleAttribute items and roles as SmRole items.
 * The add-permission, delete-permission and delete-role requests take lists, while the get and
 * modify permission requests take a single attribute. Constructors pre-fill nested objects and
 * lists, but DataContractSerializer skips constructors when reading, so a receiver can still see
 * null members.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmLoginRequest : SmRequest
    {
        /// <summary>
        /// Adds no members, so a login sends only what SmRequest defines.
        /// </summary>
        public SmLoginRequest()
        {
        }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmLoginResponse : SmResponse
    {
        public SmLoginResponse()
        {
            // The returned User is pre-created, so a handler can set its fields directly without
            // allocating one.
            User = new SmUser();
        }

        [DataMember(Order = 0)]
        public SmUser User { get; set; }
    }

    /// <summary>
    ///     Add Permission
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmAddPermissionRequest : SmRequest
    {
        public SmAddPermissionRequest()
        {
            // The list lets one request add several role attributes at once; it starts empty, not
            // null.
            RoleAttributes = new List<SmRoleAttribute>();
        }

        [DataMember(Order = 0)]
        public List<SmRoleAttribute> RoleAttributes { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmAddPermissionResponse : SmResponse
    {
        public SmAddPermissionResponse()
        {
        }
    }

    /// <summary>
    ///     Get Permission
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmGetPermissionRequest : SmRequest
    {
        public SmGetPermissionRequest()
        {
            // Unlike add and delete, get takes a single SmRoleAttribute, while its response
            // returns a list.
            RoleAttribute = new SmRoleAttribute();
        }

        [DataMember(Order = 0)]
        public SmRoleAttribute RoleAttribute { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmGetPermissionResponse : SmResponse
    {
        public SmGetPermissionResponse()
        {
            // Starts empty so a lookup with no matches still returns a non-null list to code that
            // builds the response.
            RoleAttributes = new List<SmRoleAttribute>();
        }

        [DataMember(Order = 0)]
        public List<SmRoleAttribute> RoleAttributes { get; set; }
    }

    /// <summary>
    ///     Modify Permission
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmModifyPermissionRequest : SmRequest
    {
        public SmModifyPermissionRequest()
        {
            RoleAttribute = new SmRoleAttribute();
        }

        [DataMember(Order = 0)]
        public SmRoleAttribute RoleAttribute { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmModifyPermissionResponse : SmResponse
    {
        public SmModifyPermissionResponse()
        {
            // The modify response echoes back a single SmRoleAttribute, unlike the add and delete
            // responses, which carry nothing beyond SmResponse.
            RoleAttribute = new SmRoleAttribute();
        }

        [DataMember(Order = 0)]
        public SmRoleAttribute RoleAttribute { get; set; }
    }

    /// <summary>
    ///     Delete Permission
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmDeletePermissionRequest : SmRequest
    {
        public SmDeletePermissionRequest()
        {
            RoleAttributes = new List<SmRoleAttribute>();
        }

        [DataMember(Order = 0)]
        public List<SmRoleAttribute> RoleAttributes { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmDeletePermissionResponse : SmResponse
    {
        public SmDeletePermissionResponse()
        {
        }
    }

    /// <summary>
    ///     Copy Role
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmCopyRoleRequest : SmRequest
    {
        public SmCopyRoleRequest()
        {
            Role = new SmRole();
        }

        /// <summary>
        /// NewRoleName is not initialised, so it stays null until set; at Order 0 it is written
        /// before Role.
        /// </summary>
        [DataMember(Order = 0)]
        public string NewRoleName { get; set; }

        /// <summary>
        /// Order 1 puts Role after NewRoleName in the XML; changing Order values changes element
        /// order and can break peers that expect the current order.
        /// </summary>
        [DataMember(Order = 1)]
        public SmRole Role { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmCopyRoleResponse : SmResponse
    {
        public SmCopyRoleResponse()
        {
            Role = new SmRole();
        }

        [DataMember(Order = 0)]
        public SmRole Role { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmRoleCollection : SmObject
    {
        /// <summary>
        /// All four members are created here, so a newly built collection never exposes null lists
        /// to the code that fills it.
        /// </summary>
        public SmRoleCollection()
        {
            Role = new SmRole();
            AssignedUsers = new List<SmUser>();
            UnAssignedUsers = new List<SmUser>();
            RoleAttributes = new List<SmRoleAttribute>();
        }

        [DataMember(Order = 0)]
        public SmRole Role { get; set; }

        /// <summary>
        /// The two user lists are independent; this class does not stop the same SmUser appearing
        /// in both.
        /// </summary>
        [DataMember(Order = 1)]
        public List<SmUser> AssignedUsers { get; set; }

        [DataMember(Order = 2)]
        public List<SmUser> UnAssignedUsers { get; set; }

        [DataMember(Order = 3)]
        public List<SmRoleAttribute> RoleAttributes { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmRole : SmObject
    {
        /// <summary>
        /// Description is the only member SmRole adds; any other data comes from the SmObject base.
        /// </summary>
        [DataMember(Order = 0)]
        public string Description { get; set; }

        public SmRole()
        {
        }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmRoleAttribute : SmObject
    {
        /// <summary>
        /// AttribCode is the only member SmRoleAttribute adds to SmObject and may be null, since no
        /// constructor sets it.
        /// </summary>
        [DataMember(Order = 0)]
        public string AttribCode { get; set; }

        public SmRoleAttribute()
        {
        }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmRoleInfo : SmObject
    {
        /// <summary>
        /// Pairs one role with its attribute list, the same shape as SmRoleCollection without the
        /// user lists.
        /// </summary>
        public SmRoleInfo()
        {
            Role = new SmRole();
            RoleAttributes = new List<SmRoleAttribute>();
        }

        [DataMember(Order = 0)]
        public SmRole Role { get; set; }

        [DataMember(Order = 1)]
        public List<SmRoleAttribute> RoleAttributes { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmUserRoleInfo : SmObject
    {
        /// <summary>
        /// Links a single user to a single role; both are pre-created so neither starts null.
        /// </summary>
        public SmUserRoleInfo()
        {
            User = new SmUser();
            Role = new SmRole();
        }

        [DataMember(Order = 0)]
        public SmUser User { get; set; }

        [DataMember(Order = 1)]
        public SmRole Role { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmCreateRoleRequest : SmRequest
    {
        public SmCreateRoleRequest()
        {
            Role = new SmRole();
        }

        [DataMember(Order = 0)]
        public SmRole Role { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmCreateRoleResponse : SmResponse
    {
        public SmCreateRoleResponse()
        {
            Role = new SmRole();
        }

        [DataMember(Order = 0)]
        public SmRole Role { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmGetRoleRequest : SmRequest
    {
        public SmGetRoleRequest()
        {
            Role = new SmRole();
        }

        [DataMember(Order = 0)]
        public SmRole Role { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmGetRoleResponse : SmResponse
    {
        /// <summary>
        /// Get returns a list even though the request holds one SmRole, so a single request can
        /// yield zero or more roles.
        /// </summary>
        public SmGetRoleResponse()
        {
            Roles = new List<SmRole>();
        }

        [DataMember(Order = 0)]
        public List<SmRole> Roles { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmGetRolesByUserRequest : SmRequest
    {
        public SmGetRolesByUserRequest()
        {
            // The user whose roles are requested is pre-created, so callers only need to set its
            // fields.
            User = new SmUser();
        }

        [DataMember(Order = 0)]
        public SmUser User { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmGetRolesByUserResponse : SmResponse
    {
        public SmGetRolesByUserResponse()
        {
            Roles = new List<SmRole>();
        }

        [DataMember(Order = 0)]
        public List<SmRole> Roles { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmModifyRoleRequest : SmRequest
    {
        public SmModifyRoleRequest()
        {
            Role = new SmRole();
        }

        [DataMember(Order = 0)]
        public SmRole Role { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmModifyRoleResponse : SmResponse
    {
        public SmModifyRoleResponse()
        {
            Role = new SmRole();
        }

        [DataMember(Order = 0)]
        public SmRole Role { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmDeleteRoleRequest : SmRequest
    {
        public SmDeleteRoleRequest()
        {
            // Deletion takes a list of roles, whereas creating, getting and modifying each take a
            // single SmRole.
            Roles = new List<SmRole>();
        }

        [DataMember(Order = 0)]
        public List<SmRole> Roles { get; set; }
    }
}

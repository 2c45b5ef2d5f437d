/*
 * A reply that lists role attributes for a role. The member name RoleAtributes is also its wire
 * element name, so renaming the property changes the contract for existing peers.
 */
using System;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Management.Automation;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmGetRoleAssignedPermissionsResponse : SmResponse
    {
        public SmGetRoleAssignedPermissionsResponse()
            : base()
        {
            this.RoleAtributes = new List<SmRoleAttribute>();
        }
        #region Properties - Public
        [DataMember(Order = 0)]
        public List<SmRoleAttribute> RoleAtributes { get; set; }
        #endregion
    }
}

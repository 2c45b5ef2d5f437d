/*
 * A reply that lists the role attributes granted to a user. The list starts empty rather than null
 * when built in code, so having no permissions serializes as an empty collection.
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
    public class SmGetUserAssignedPermissionsResponse : SmResponse
    {
        public SmGetUserAssignedPermissionsResponse()
            : base()
        {
            this.RoleAttributes = new List<SmRoleAttribute>();
        }
        #region Properties - Public
        [DataMember(Order = 0)]
        public List<SmRoleAttribute> RoleAttributes { get; set; }
        #endregion
    }
}

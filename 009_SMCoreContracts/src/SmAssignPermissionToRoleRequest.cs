/*
 * A request that carries role information entries for permission assignment. When built in code,
 * the list starts empty rather than null, so callers can add entries right away.
 */
using System;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Management.Automation;
using SMCoreContracts;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmAssignPermissionToRoleRequest : SmRequest
    {
        public SmAssignPermissionToRoleRequest()
            : base()
        {
            this.RoleInfos = new List<SmRoleInfo>();
        }
        #region Properties - Public
        [DataMember(Order = 0)]
        public List<SmRoleInfo> RoleInfos { get; set; }
        #endregion  
    }
}

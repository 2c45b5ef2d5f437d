/*
 * A request that carries role information entries whose permissions are to be unassigned. The list
 * starts empty rather than null when built in code, so entries can be added right away.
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
    public class SmUnAssignPermissionFromRoleRequest : SmRequest
    {
        public SmUnAssignPermissionFromRoleRequest()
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

/*
 * A request that carries user-and-role pairings to unassign. The list starts empty rather than
 * null when built in code, so callers can add entries without a null check.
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
    public class SmUnassignUserFromRoleRequest : SmRequest
    {
        public SmUnassignUserFromRoleRequest()
            : base()
        {
            this.UserRoleInfos = new List<SmUserRoleInfo>();
        }
        #region Properties - Public
        [DataMember(Order = 0)]
        public List<SmUserRoleInfo> UserRoleInfos { get; set; }
        #endregion  
    }
}

/*
 * A request that carries user-and-role pairings to assign. When built in code, the list starts
 * empty rather than null, so entries can be added right away.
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
    public class SmAssignUserToRoleRequest : SmRequest
    {
        public SmAssignUserToRoleRequest()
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

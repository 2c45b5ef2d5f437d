/*
 * A request for the permissions assigned to one role. The role starts as an empty object when
 * built in code, so callers set only its identifying fields.
 */
using System;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Cryptography;
using System.Diagnostics.CodeAnalysis;
using System.Management.Automation;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmGetRoleAssignedPermissionsRequest : SmRequest
    {
        #region Constructors - Public
        public SmGetRoleAssignedPermissionsRequest() : base()
        { 
            this.Role = new SmRole();
        }
        #endregion
        #region Properties - Public
        [DataMember(Order = 0)]
        public SmRole Role { get; set; }
        #endregion
    }
}

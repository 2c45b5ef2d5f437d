/*
 * A request for the permissions assigned to one user. The user starts as an empty object when
 * built in code, so callers set only the fields that identify it.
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
    public class SmGetUserAssignedPermissionsRequest : SmRequest
    {
        #region Constructors - Public
        public SmGetUserAssignedPermissionsRequest() : base()
        { 
            this.User = new SmUser();
        }
        #endregion
        #region Properties - Public
        [DataMember(Order = 0)]
        public SmUser User { get; set; }
        #endregion
    }
}

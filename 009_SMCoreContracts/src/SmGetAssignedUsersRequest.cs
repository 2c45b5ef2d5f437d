/*
 * A request for the users assigned to one role. The role starts as an empty object when built in
 * code, so callers set only the fields that identify it.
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
    public class SmGetAssignedUsersRequest : SmRequest
    {
        #region Constructors - Public
        public SmGetAssignedUsersRequest()
            : base()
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

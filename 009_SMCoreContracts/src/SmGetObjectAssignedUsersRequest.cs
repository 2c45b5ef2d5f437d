/*
 * A request for the users assigned to a single resource, qualified by an assignment type. The
 * resource starts as an empty object, and the type takes its enum zero value until it is set.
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
    public class SmGetObjectAssignedUsersRequest : SmRequest
    {
        #region Constructors - Public
        public SmGetObjectAssignedUsersRequest()
            : base()
        { 
            this.Resource = new SmObject();
        }
        #endregion
        #region Properties - Public
        [DataMember(Order = 0)]
        public SmOperationAssignmentType AssignmentObjectType { get; set; }
        [DataMember(Order = 1)]
        public SmObject Resource { get; set; }
        #endregion
    }
}

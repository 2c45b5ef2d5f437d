/*
 * A request that assigns a list of resources to a list of users, with an assignment type that
 * qualifies the resources. Both lists start empty when the request is built in code.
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
    public class SmAssignResourceToUserRequest : SmRequest
    {
        public SmAssignResourceToUserRequest()
            : base()
        {
            Users = new List<SmUser>();
            Resources = new List<SmObject>();
        }
        #region Properties - Public
        [DataMember(Order = 0)]
        public SmOperationAssignmentType AssignmentObjectType { get; set; }
        [DataMember(Order = 1)]
        public List<SmObject> Resources { get; set; }
        /// <summary>
        /// Users shares Order 0 with AssignmentObjectType. Members with equal Order are written
        /// alphabetically, so the wire order is AssignmentObjectType, Users, then Resources.
        /// </summary>
        [DataMember(Order = 0)]
        public List<SmUser> Users { get; set; }
        #endregion
    }
}

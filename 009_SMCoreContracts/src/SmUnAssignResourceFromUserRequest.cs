/*
 * A request that removes a list of resources from a list of users, qualified by an assignment
 * type. Both lists start empty when the request is built in code.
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
    public class SmUnAssignResourceFromUserRequest : SmRequest
    {
        public SmUnAssignResourceFromUserRequest()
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
        /// Users shares Order 0 with AssignmentObjectType. Equal-Order members are written
        /// alphabetically, giving AssignmentObjectType, Users, then Resources on the wire.
        /// </summary>
        [DataMember(Order = 0)]
        public List<SmUser> Users { get; set; }
        #endregion
    }
}

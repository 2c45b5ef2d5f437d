/*
 * A request that sends a role collection together with four flags that steer how it is applied.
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
    public class SmSetRoleCollectionRequest : SmRequest
    {
        #region Constructors - Public
        public SmSetRoleCollectionRequest()
            : base()
        {
            // The collection starts empty when built in code, so callers can fill it in without a
            // null check.
            RoleCollection = new SmRoleCollection();
        }
        #endregion

        #region Properties - Public
        [DataMember(Order = 0)]
        public SmRoleCollection RoleCollection { get; set; }
        /// <summary>
        /// All four flags default to false, so a caller that sets none of them sends false for
        /// every one.
        /// </summary>
        [DataMember(Order = 1)]
        public bool IsNewRoleMode { get; set; }
        [DataMember(Order = 2)]
        public bool UnAssignUsers { get; set; }
        [DataMember(Order = 3)]
        public bool UnAssignGroups { get; set; }
        [DataMember(Order = 4)]
        public bool UnAssignPermissions { get; set; }
        #endregion
    }
}

/*
 * A request to validate a user object, identified by name, location, a user-or-group type and a
 * domain-or-computer type. The constructor sets nothing, so the strings start null and the enums
 * start at their zero values.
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
    public class SmValidateUserObjectRequest : SmRequest
    {
        public SmValidateUserObjectRequest()
            : base()
        {
        }
        #region Properties - Public
        [DataMember(Order = 0)]
        public String Name { get; set; }
        [DataMember(Order = 1)]
        public SmUserGroupObjectType UserObjectType { get; set; }
        [DataMember(Order = 2)]
        public String Location { get; set; }
        [DataMember(Order = 3)]
        public SmDomainComputerObjectType DomainComputerObjectType { get; set; }
        #endregion
    }
}

/*
 * A reply that lists roles. The list starts empty rather than null when built in code, so a result
 * with no roles serializes as an empty collection.
 */
using System;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Management.Automation;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmGetAssignedRolesResponse : SmResponse
    {
        public SmGetAssignedRolesResponse()
            : base()
        {
            this.Roles = new List<SmRole>();
        }
        #region Properties - Public
        [DataMember(Order = 0)]
        public List<SmRole> Roles { get; set; }
        #endregion
    }
}

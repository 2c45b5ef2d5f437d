/*
 * A reply that lists users. The list starts empty rather than null when built in code, so a result
 * with no users serializes as an empty collection.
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
    public class SmGetAssignedUsersResponse : SmResponse
    {
        public SmGetAssignedUsersResponse()
            : base()
        {
            this.Users = new List<SmUser>();
        }
        #region Properties - Public
        [DataMember(Order = 0)]
        public List<SmUser> Users { get; set; }
        #endregion
    }
}

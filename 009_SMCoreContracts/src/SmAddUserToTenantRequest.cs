/*
 * A request that pairs one user with one tenant. Both are created empty when the request is built
 * in code, so callers can set their fields without first checking for null.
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
    public class SmAddUserToTenantRequest : SmRequest
    {
        public SmAddUserToTenantRequest()
            : base()
        { 
            this.User = new SmUser();
            this.Tenant = new SmTenant();
        }
        #region Properties - Public
        [DataMember(Order = 0)]
        public SmUser User { get; set; }
        [DataMember(Order = 1)]
        public SmTenant Tenant { get; set; }
        #endregion
    }
}

/*
 * A request that carries a tenant to look up. The tenant starts empty when built in code, so
 * callers set only the fields they want to match on.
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
    public class SmGetTenantRequest : SmRequest
    {
        public SmGetTenantRequest()
            : base()
        { 
            this.Tenant = new SmTenant();
        }
        #region Properties - Public
        [DataMember(Order = 0)]
        public SmTenant Tenant { get; set; }
        #endregion
    }
}

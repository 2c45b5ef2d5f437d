/*
 * A request that names the tenant to delete. The tenant is created empty in the constructor, so a
 * caller needs to set only the fields that identify it.
 */
using System;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Cryptography;
using System.Diagnostics.CodeAnalysis;
using System.Management.Automation;
using SMCoreContracts;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmDeleteTenantRequest : SmRequest
    {
        public SmDeleteTenantRequest() : base()
        {
            this.Tenant = new SmTenant();
        }
        #region Properties - Public
        [DataMember(Order = 0)]
        public SmTenant Tenant { get; set; }
        #endregion
    }
}

/*
 * Holds the request and response types for creating and for modifying a tenant. Each of the four
 * types wraps a single tenant, so each call sends a tenant and gets a tenant back.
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
    public class SmCreateTenantRequest : SmRequest
    {
        public SmCreateTenantRequest()
            : base()
        {
            // Each constructor supplies an empty tenant so callers can set fields without a null
            // check. A deserialized message keeps whatever the payload held, which may be null.
            this.Tenant = new SmTenant();
        }
        #region Properties - Public
        [DataMember(Order = 0)]
        public SmTenant Tenant { get; set; }
        #endregion
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmCreateTenantResponse : SmResponse
    {
        public SmCreateTenantResponse()
            : base()
        {
            // This starts as a fresh empty tenant, so a response whose tenant is never set still
            // serializes tenant content rather than a nil element.
            this.Tenant = new SmTenant();
        }
        #region Properties - Public
        [DataMember(Order = 0)]
        public SmTenant Tenant { get; set; }
        #endregion
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmModifyTenantRequest : SmRequest
    {
        public SmModifyTenantRequest()
            : base()
        {
            this.Tenant = new SmTenant();
        }
        #region Properties - Public
        [DataMember(Order = 0)]
        public SmTenant Tenant { get; set; }
        #endregion
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmModifyTenantResponse : SmResponse
    {
        public SmModifyTenantResponse()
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

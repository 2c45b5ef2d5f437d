/*
 * A reply to a tenant lookup, carrying a list of tenants. The list starts empty rather than null
 * when built in code, so having no matches gives an empty collection.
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
    public class SmGetTenantResponse : SmResponse
    {
        public SmGetTenantResponse()
            : base()
        {
            this.Tenants = new List<SmTenant>();
        }
        #region Properties - Public
        [DataMember(Order = 0)]
        public List<SmTenant> Tenants { get; set; }
        #endregion
    }
}

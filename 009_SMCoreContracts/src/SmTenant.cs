/*
 * A tenant with a nullable enabled flag and a description. A null Enabled is distinct from false,
 * so callers can leave the flag unset.
 */
using System;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Management.Automation;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmTenant : SmObject
    {
        [DataMember(Order = 0)]
        public bool? Enabled { get; set; }
        
        [DataMember(Order = 1)]
        public string Description { get; set; }
    }
}

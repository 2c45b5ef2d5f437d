/*
 * A reply that lists permissions as plain strings. The list starts empty rather than null when
 * built in code, so having no permissions serializes as an empty collection.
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
    public class SmGetObjectPermissionsResponse : SmResponse
    {
        public SmGetObjectPermissionsResponse() : base()
        {
            this.Permissions = new List<string>();
        }        
        #region Properties - Public
        [DataMember(Order = 0)]
        public List<string> Permissions { get; set; }
        #endregion
    }
}

/*
 * Request and response for removing storage connections. The request carries a list of storage
 * system identifiers that starts empty when built in code. The response declares no members, so
 * any outcome comes from its base type.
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
    public class SmRemoveStorageConnectionRequest : SmRequest
    {
        public SmRemoveStorageConnectionRequest()
            : base()
        { 
            this.StorageConnections = new List<SDStorageSystemId>();
        }
        #region Properties - Public
        [DataMember(Order = 0)]
        public List<SDStorageSystemId> StorageConnections { get; set; }
        #endregion
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmRemoveStorageConnectionResponse : SmResponse
    {
        public SmRemoveStorageConnectionResponse()
            : base()
        {
        }
    }
}

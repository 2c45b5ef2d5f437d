/*
 * Request and response for looking up storage connections.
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
    public class SmGetStorageConnectionRequest : SmRequest
    {
        public SmGetStorageConnectionRequest()
            : base()
        {
            // The request carries a list of storage system identifiers. The response returns one
            // storage context for each connection it reports, and each context pairs a user
            // operation context with a storage system identifier. Both lists start empty rather
            // than null when built in code, so callers can add to them directly, but deserialized
            // payloads without the member leave them null.
            this.StorageConnection = new List<SDStorageSystemId>();
        }
        #region Properties - Public
        [DataMember(Order = 0)]
        public List<SDStorageSystemId> StorageConnection { get; set; }
        #endregion
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmGetStorageConnectionResponse : SmResponse
    {
        public SmGetStorageConnectionResponse()
            : base()
        {
            this.StorageContext = new List<SmStorageContext>();
        }
        #region Properties - Public
        [DataMember(Order = 0)]
        public List<SmStorageContext> StorageContext { get; set; }
        #endregion
    }
}

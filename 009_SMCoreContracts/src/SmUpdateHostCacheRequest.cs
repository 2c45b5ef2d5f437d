/*
 * Request and response for updating a host cache. The request carries a cache snapshot that starts
 * empty, plus a RemoveCache flag that defaults to false. The response declares no members of its
 * own.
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
    public class SmUpdateHostCacheRequest : SmRequest
    {
        public SmUpdateHostCacheRequest()
            : base()
        {
            this.HostCache = new SmCache();
        }
        #region Properties - Public
        [DataMember(Order = 0)]
        public SmCache HostCache { get; set; }
        [DataMember(Order = 1)]
        public bool RemoveCache { get; set; }
        #endregion
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmUpdateHostCacheResponse : SmResponse
    {
        public SmUpdateHostCacheResponse()
            : base()
        {
        }
    }
}

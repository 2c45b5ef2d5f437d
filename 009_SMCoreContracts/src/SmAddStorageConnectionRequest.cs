/*
 * Request and response for adding a storage connection, exchanged through DataContract
 * serialization. The request names a storage system and an operation mode. The response returns a
 * storage system identifier and a storage result code.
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
    public class SmAddStorageConnectionRequest : SmRequest
    {
        public SmAddStorageConnectionRequest()
            : base()
        {
            // The constructor default applies only to objects built in code.
            // DataContractSerializer does not run constructors, so a payload without this member
            // deserializes with it null.
            this.StorageConnection = new SDStorageSystemId();
        }
        #region Properties - Public
        [DataMember(Order = 0)]
        public SDStorageSystemId StorageConnection { get; set; }
        [DataMember(Order = 1)]
        public SmOperationMode Mode { get; set; }
        #endregion
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmAddStorageConnectionResponse : SmResponse
    {
        public SmAddStorageConnectionResponse()
            : base()
        {
            this.StorageConnection = new SDStorageSystemId();
        }
        #region Properties - Public
        [DataMember(Order = 0)]
        public SDStorageSystemId StorageConnection { get; set; }
        [DataMember(Order = 1)]
        public SmStorageResponseCode StorageResponseCode { get; set; }
        #endregion
    }
}

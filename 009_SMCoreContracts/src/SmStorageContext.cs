/*
 * Pairs a user operation context with a storage system identifier. The constructor sets neither
 * member, so both stay null until assigned, unlike most contract types here.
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
    public class SmStorageContext 
    {
        [DataMember(Order = 0)]
        public SmUserOperationContext UserOperationContext { get; set; }
        [DataMember(Order = 1)]
        public SDStorageSystemId StorageConnection { get; set; }

        public SmStorageContext()
        {
        }
    }
}

/*
 * Pairs a target object with the SMResult of an operation on it. Result starts as a new SMResult,
 * while Target stays null.
 */
using System.Runtime.Serialization;
using System;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmObjectOperationResult
    {
        public SmObjectOperationResult()
        {
            Result = new SMResult();
        }
        
        [DataMember(Order = 0)]
        public SmObject Target { get; set; }

        [DataMember(Order = 1)]
        public SMResult Result { get; set; }
    }
}

/*
 * Collects per-object operation results under one plugin code. OperationResults starts empty, so
 * an entry built in code with no objects holds an empty list.
 */
using System.Runtime.Serialization;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmResourceResult
    {
        public SmResourceResult()
        {
            OperationResults = new List<SmObjectOperationResult>();
        }

        [DataMember(Order = 0)]
        public SmPluginCode PluginCode { get; set; }

        [DataMember(Order = 1)]
        public List<SmObjectOperationResult> OperationResults { get; set; }
    }
}

/*
 * Returns a list of per-object results that starts empty. SmSqlDb is registered so that a target
 * of that type round-trips under either serializer.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [KnownType(typeof(SmSqlDb))]
    [XmlInclude(typeof(SmSqlDb))]
    [Serializable]
    public class SmQuiesceResponse: SmResponse
    {
        public SmQuiesceResponse()
        {
            QuiesceResults = new List<SmObjectOperationResult>();
        }

        [DataMember(Order = 0)]
        public List<SmObjectOperationResult> QuiesceResults { get; set; }
    }
}

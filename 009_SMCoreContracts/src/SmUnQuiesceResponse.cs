/*
 * Returns a list of per-object results that starts empty when built in code. SmSqlDb is registered
 * so that targets of that type round-trip under either serializer.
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
    public class SmUnQuiesceResponse: SmResponse
    {
        public SmUnQuiesceResponse()
        {
            UnquiesceResults = new List<SmObjectOperationResult>();
        }

        [DataMember(Order = 0)]
        public List<SmObjectOperationResult> UnquiesceResults { get; set; }
    }
}

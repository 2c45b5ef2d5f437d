/*
 * Returns a flat property set plus a list of pairs, each pairing one SmKeyValue with a list of
 * SmKeyValue entries.
 */
using System.Runtime.Serialization;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// The constraints fix the key to SmKeyValue or a subclass and the value to
    /// List&lt;SmKeyValue&gt; or a subclass.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmKeyValuePairInfo<SmKey, SmValue> where SmKey : SmKeyValue where SmValue : List<SmKeyValue>
    {
        /// <summary>
        /// A public parameterless constructor lets XmlSerializer create instances. Without it, only
        /// the two-argument form would exist.
        /// </summary>
        public SmKeyValuePairInfo()
        {

        }

        public SmKeyValuePairInfo(SmKey key, SmValue value)
        {
            this.Key = key;
            this.Value = value;
        }

        [DataMember(Order = 0)]
        public SmKey Key { get; set; }

        [DataMember(Order = 1)]
        public SmValue Value { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmConfigureServiceResponse : SmResponse
    {
        /// <summary>
        /// Both members start non-null in code-built responses, so callers can add pairs or
        /// properties directly.
        /// </summary>
        public SmConfigureServiceResponse()
        {
            Properties = new SmKeyValueCollection();
            KeyValuePairs = new List<SmKeyValuePairInfo<SmKeyValue, List<SmKeyValue>>>();
        }

        [DataMember(Order = 0)]
        public SmKeyValueCollection Properties { get; set; }

        [DataMember(Order = 1)]
        public List<SmKeyValuePairInfo<SmKeyValue, List<SmKeyValue>>> KeyValuePairs { get; set; }
    }
}

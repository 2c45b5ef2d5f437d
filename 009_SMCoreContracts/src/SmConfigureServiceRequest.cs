/*
 * A service configuration request holding a key-value property set, a configuration object and a
 * cluster-context flag.
 */
using System.Runtime.Serialization;
using System;
using System.Xml.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// Registering SmSqlConfiguration lets Configuration hold that type instead of a plain
    /// SmConfiguration under both serializers.
    /// </summary>
    [DataContract(Namespace = "")]
    [KnownType(typeof(SmConfiguration))]
    [KnownType(typeof(SmSqlConfiguration))]
    [XmlInclude(typeof(SmConfiguration))]
    [XmlInclude(typeof(SmSqlConfiguration))]
    [Serializable]
    public class SmConfigureServiceRequest : SmRequest
    {
        /// <summary>
        /// These defaults apply when the request is built in code or by XmlSerializer.
        /// DataContractSerializer skips constructors, so a payload lacking these members leaves
        /// them null.
        /// </summary>
        public SmConfigureServiceRequest()
        {
            Properties = new SmKeyValueCollection();
            Configuration = new SmConfiguration();
        }

        [DataMember(Order = 0)]
        public SmKeyValueCollection Properties { get; set; }

        [DataMember(Order = 1)]
        public SmConfiguration Configuration { get; set; }

        [DataMember(Order = 3)]
        public bool ClusterContext { get; set; }

    }
}

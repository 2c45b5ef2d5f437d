/*
 * A host unregistration request holding host details and a force flag, with SmHost registered as a
 * known type for both serializers.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [KnownType(typeof(SmHost))]
    [XmlInclude(typeof(SmHost))]
    [Serializable]
    public class SmUnRegisterHostsRequest : SmRequest
    {
        public SmUnRegisterHostsRequest()
        {
            this.HostInfo = new SmHostInfo();
            // Force stays false unless a caller sets it, the same value the bool default gives.
            Force = false ;
        }

        [DataMember(Order = 0)]
        public SmHostInfo HostInfo { get; set; }

        [DataMember(Order = 1)]
        public Boolean Force { get; set; }
    }
}

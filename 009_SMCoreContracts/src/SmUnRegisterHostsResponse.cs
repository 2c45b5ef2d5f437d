/*
 * A response with no members of its own beyond its SmResponse base.
 */
using System.Runtime.Serialization;
using System;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmUnRegisterHostsResponse : SmResponse
    {
        public SmUnRegisterHostsResponse()
        {
        }
    }
}

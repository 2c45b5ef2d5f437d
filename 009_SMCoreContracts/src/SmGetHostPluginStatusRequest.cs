/*
 * A request with no members of its own; any data it carries comes from the SmRequest base.
 */
using System.Runtime.Serialization;
using System;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetHostPluginStatusRequest : SmRequest
    {
        public SmGetHostPluginStatusRequest()
        {
        }
    }
}

/*
 * Response contract for deleting protection groups; it adds no members to SmResponse.
 */
using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmDeleteProtectionGroupResponse : SmResponse
    {
        public SmDeleteProtectionGroupResponse()
        {
        }
    }
}

/*
 * Response contract that returns the created protection group; the group starts as an empty
 * SmProtectionGroup.
 */
using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmCreateProtectionGroupResponse : SmResponse
    {
        public SmCreateProtectionGroupResponse()
        {
            //set defaults
            ProtectionGroup = new SmProtectionGroup();
        }

        [DataMember(Order = 0)]
        public SmProtectionGroup ProtectionGroup { get; set; }
    }
}

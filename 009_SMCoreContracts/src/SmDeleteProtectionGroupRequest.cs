/*
 * Request contract that lists the protection groups to delete, with a Force flag that stays false
 * unless set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmDeleteProtectionGroupRequest : SmRequest
    {
        public SmDeleteProtectionGroupRequest()
        {
            // set defaults
            protectionGroups = new List<SmProtectionGroup>();
        }

        /// <summary>
        /// The lower-case property name is also the serialized member name, so renaming it changes
        /// the wire format.
        /// </summary>
        [DataMember(Order = 0)]
        public List<SmProtectionGroup> protectionGroups { get; set; }
        [DataMember(Order = 1)]
        public bool Force { get; set; }

    }
}

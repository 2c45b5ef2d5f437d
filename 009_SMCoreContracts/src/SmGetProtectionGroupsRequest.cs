/*
 * Request and response contracts for reading protection groups. The request holds an application
 * object, flags for also returning every policy and every host-resource mapping, and the group
 * type. It can also hold one protection group to narrow the result. The response carries the list
 * of groups found.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetProtectionGroupsRequest
        : SmRequest
    {
        /// <summary>
        /// Both flags start false and the type starts at Backup. AppObject and ProtectionGroup stay
        /// null unless the caller sets them.
        /// </summary>
        public SmGetProtectionGroupsRequest()
        {
            //set defaults
            IsGetAllPolicies = false;
            IsGetAllHostResourceMapping = false;
            ProtectionGroupType = SmProtectionGroupType.Backup;
        }

        [DataMember(Order = 0)]
        public SmObject AppObject { get; set; }
        [DataMember(Order = 1)]
        public bool IsGetAllPolicies { get; set; }
        [DataMember(Order = 2)]
        public bool IsGetAllHostResourceMapping { get; set; }
        [DataMember(Order = 3)]
        public SmProtectionGroupType ProtectionGroupType { get; set; }
        /// <summary>
        /// If protection group name specified then GetprotectionGroup returns that specific protection group info
        /// </summary>
        [DataMember(Order = 4)]
        public SmProtectionGroup ProtectionGroup { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetProtectionGroupsResponse : SmResponse
    {
        /// <summary>
        /// The list starts empty rather than null, so a response built in code with no matches
        /// still enumerates safely.
        /// </summary>
        public SmGetProtectionGroupsResponse()
        {
            //set defaults
            ProtectionGroups = new List<SmProtectionGroup>();
        }

        [DataMember(Order = 0)]
        public List<SmProtectionGroup> ProtectionGroups { get; set; }
    }
}

/*
 * Defines a host group model and the request and response pairs for registering, modifying,
 * unregistering and getting host groups. Each request carries a single SmHostGroup. The register
 * and modify responses return one group, the get response returns a list, and the unregister
 * response carries nothing beyond its base. Constructors create the group or list up front, so
 * callers can set fields or add items without a null check.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmHostGroup : SmObject
    {
        /// <summary>
        /// ParentId is nullable, so an unset parent stays null rather than reading as 0.
        /// </summary>
        [DataMember]
        public long? ParentId { get; set; }

        [DataMember]
        public string ParentName { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string HostGroupType { get; set; }


    }



    [Serializable]
    [DataContract(Namespace = "")]
    public class SmRegisterHostGroupRequest : SmRequest
    {
        /// <summary>
        /// Pre-creates an empty SmHostGroup so its fields can be set directly on the request.
        /// </summary>
        public SmRegisterHostGroupRequest() { this.HostGroup = new SmHostGroup(); }

        [DataMember]
        public SmHostGroup HostGroup { get; set; }
    }


    [Serializable]
    [DataContract(Namespace = "")]
    public class SmRegisterHostGroupResponse : SmResponse
    {
        public SmRegisterHostGroupResponse() { this.HostGroup = new SmHostGroup(); }

        [DataMember]
        public SmHostGroup HostGroup { get; set; }
    }



    [Serializable]
    [DataContract(Namespace = "")]
    public class SmModifyHostGroupRequest : SmRequest
    {
        public SmModifyHostGroupRequest() { this.HostGroup = new SmHostGroup(); }

        [DataMember]
        public SmHostGroup HostGroup { get; set; }
    }


    [Serializable]
    [DataContract(Namespace = "")]
    public class SmModifyHostGroupResponse : SmResponse
    {
        public SmModifyHostGroupResponse() { this.HostGroup = new SmHostGroup(); }

        [DataMember]
        public SmHostGroup HostGroup { get; set; }
    }



    [Serializable]
    [DataContract(Namespace = "")]
    public class SmUnRegisterHostGroupRequest : SmRequest
    {
        public SmUnRegisterHostGroupRequest() { this.HostGroup = new SmHostGroup(); }

        [DataMember]
        public SmHostGroup HostGroup { get; set; }
    }



    [Serializable]
    [DataContract(Namespace = "")]
    public class SmUnRegisterHostGroupResponse : SmResponse
    {
        /// <summary>
        /// Has no HostGroup member, so unregistering returns only what SmResponse carries.
        /// </summary>
        public SmUnRegisterHostGroupResponse() { }
    }


    [Serializable]
    [DataContract(Namespace = "")]
    public class SmGetHostGroupRequest : SmRequest
    {
        public SmGetHostGroupRequest() { this.HostGroup = new SmHostGroup(); }

        [DataMember]
        public SmHostGroup HostGroup { get; set; }
    }



    [Serializable]
    [DataContract(Namespace = "")]
    public class SmGetHostGroupResponse : SmResponse
    {
        /// <summary>
        /// HostGroups starts empty, so a response nobody fills still holds an empty list rather
        /// than null.
        /// </summary>
        public SmGetHostGroupResponse() { this.HostGroups = new List<SmHostGroup>(); }

        [DataMember]
        public List<SmHostGroup> HostGroups { get; set; }
    }

}

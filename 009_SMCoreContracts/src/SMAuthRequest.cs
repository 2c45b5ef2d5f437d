/*
 * Request carrying a list of object and credential pairs plus one SmAuth, both created empty by
 * the constructor.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmAuthRequest : SmRequest
    {

        public SmAuthRequest()
        {
            AuthInfos = new List<SmAuthInfo>();
            Auth = new SmAuth();
        }
        [DataMember(Order = 0)]
        public List<SmAuthInfo> AuthInfos { get; set; }
        [DataMember(Order = 1)]
        public bool AppllySameConfiguration { get; set; }
        /// <summary>
        /// Also Order 0, like AuthInfos, so the serializer orders these two by member name.
        /// </summary>
        [DataMember(Order = 0)]
        public SmAuth Auth { get; set; }
    }
}

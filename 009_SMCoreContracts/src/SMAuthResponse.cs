/*
 * Reply returning object and credential pairs; the constructor starts AuthInfos as an empty list,
 * so it is non-null until replaced.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;



namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmAuthResponse : SmResponse
    {

        public SmAuthResponse()
        {
            AuthInfos = new List<SmAuthInfo>();
        }
        [DataMember(Order = 0)]
        public List<SmAuthInfo> AuthInfos { get; set; }

    }

}

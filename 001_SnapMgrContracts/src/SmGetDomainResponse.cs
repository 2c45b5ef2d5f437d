/*
 * Serializable response contract that adds one member, the Domain string, to SmResponse.
 */
using System;
using SMCoreContracts;
using System.Runtime.Serialization;

#region Using Directives
#endregion

namespace SnapMgrContracts
{
    [Serializable]
    [DataContract]
    public class SmGetDomainResponse : SmResponse
    {
        [DataMember]
        public String Domain { get; set; }
    }
}

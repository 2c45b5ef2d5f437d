/*
 * Returns roles as a list, which has no constructor default and so stays null unless set.
 */
using System.Runtime.Serialization;
using System;
using System.Collections.Generic;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmConfigureRoleRespone : SmResponse
    {
        [DataMember(Order = 0)]
        public List<SmRole> Roles { get; set; }
    }
}

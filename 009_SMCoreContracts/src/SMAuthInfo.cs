/*
 * Pairs an application object with its credentials; the constructor fills both with new, empty
 * instances, so neither starts null.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;


namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmAuthInfo
    {
        public SmAuthInfo()
        {
            AppObject = new SmObject();
            Auth = new SmAuth();
        }
        [DataMember(Order = 0)]
        public SmObject AppObject { get; set; }
        [DataMember(Order = 1)]
        public SmAuth Auth { get; set; }
    }
}

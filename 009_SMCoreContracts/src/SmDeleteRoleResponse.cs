/*
 * A reply to a role deletion that carries a role. The role starts empty when built in code, so it
 * is never null before the service fills it in.
 */
using System;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Cryptography;
using System.Diagnostics.CodeAnalysis;
using System.Management.Automation;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmDeleteRoleResponse : SmResponse
    {
        public SmDeleteRoleResponse()
            : base()
        {
            this.Role = new SmRole();
        }
        #region Properties - Public
        [DataMember(Order = 0)]
        public SmRole Role { get; set; }
        #endregion
    }
}

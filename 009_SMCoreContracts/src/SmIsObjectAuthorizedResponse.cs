/*
 * A reply holding a single authorization flag. Because bool defaults to false, a response that
 * never sets the flag, or a payload that omits it, reads as not authorized.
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
    public class SmIsObjectAuthorizedResponse : SmResponse
    {
        #region Properties - Public
        [DataMember(Order = 0)]
        public bool Authorized { get; set; }
        #endregion
        #region Constructors - Public
        public SmIsObjectAuthorizedResponse() : base()
        {
        }
        #endregion
    }
}

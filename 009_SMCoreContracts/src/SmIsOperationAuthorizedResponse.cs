/*
 * A reply holding one authorization flag. The bool default is false, so a response built without
 * setting it, or a payload missing it, reads as not authorized.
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
    public class SmIsOperationAuthorizedResponse : SmResponse
    {
        #region Properties - Public
        [DataMember(Order = 0)]
        public bool Authorized { get; set; }
        #endregion
        #region Constructors - Public
        public SmIsOperationAuthorizedResponse() : base()
        {
        }
        #endregion
    }
}

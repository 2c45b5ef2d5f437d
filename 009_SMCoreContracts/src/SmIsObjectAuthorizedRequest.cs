/*
 * A request asking whether a specific object, given by type and numeric identifier, is authorized.
 * Neither member is set by the constructor, so an unset request sends the enum zero value and
 * identifier 0.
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
    public class SmIsObjectAuthorizedRequest : SmRequest
    {
        #region Constructors - Public
        public SmIsObjectAuthorizedRequest()
        {
        }
        #endregion
        #region Properties - Public
        [DataMember(Order = 0)]
        public SmOperationObjectType OperationObjectType { get; set; }
        [DataMember(Order = 1)]
        public Int64 OperationObjectId { get; set; }
        #endregion
    }
}

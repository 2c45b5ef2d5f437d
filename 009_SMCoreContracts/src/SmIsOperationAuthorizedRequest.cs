/*
 * A request asking whether an operation is authorized, given as an object type plus a permission.
 * Both members are enums that hold their zero values until a caller sets them.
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
    public class SmIsOperationAuthorizedRequest :  SmRequest 
    {
        #region Constructors - Public
        public SmIsOperationAuthorizedRequest()
        {
        }
        #endregion
        #region Properties - Public
        [DataMember(Order = 0)]
        public SmOperationObjectType OperationObjectType { get; set; }
        [DataMember(Order = 1)]
        public SmOperationObjectPermission OperationObjectPermission { get; set; }
        #endregion
    }
}

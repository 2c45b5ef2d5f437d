/*
 * A request carrying only an object type. The constructor omits base(), but C# calls the
 * parameterless base constructor implicitly, and an unset type keeps its enum zero value.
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
    public class SmGetObjectPermissionsRequest : SmRequest
    {
        #region Constructors - Public
        public SmGetObjectPermissionsRequest() 
        {
        }
        #endregion
        #region Properties - Public
        [DataMember(Order = 0)]
        public SmOperationObjectType OperationObjectType { get; set; }
        #endregion
    }
}

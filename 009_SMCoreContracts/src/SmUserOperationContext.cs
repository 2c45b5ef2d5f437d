/*
 * Bundles a user with a result object. Both are created empty in the constructor, so code built in
 * memory can set fields on either without a null check.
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
    public class SmUserOperationContext : SmObject
    {
        public SmUserOperationContext()
            : base()
        {
            this.Result = new SMResult();
            this.User = new SmUser();
        }

        [DataMember(Order = 0)]
        public SmUser User { get; set; }
        [DataMember(Order = 1)]
        public SMResult Result { get; set; }
    }
}

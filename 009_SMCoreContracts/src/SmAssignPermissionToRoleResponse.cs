/*
 * An empty reply to a permission-to-role assignment. It declares no members of its own, so any
 * result comes from the response base type.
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
    public class SmAssignPermissionToRoleResponse : SmResponse
    {
        public SmAssignPermissionToRoleResponse()
            : base()
        {
        }
    }
}

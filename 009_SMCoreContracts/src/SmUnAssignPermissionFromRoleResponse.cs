/*
 * An empty reply to unassigning permissions from a role. It declares no members, so any outcome
 * comes from the inherited response base type.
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
    public class SmUnAssignPermissionFromRoleResponse : SmResponse
    {
        public SmUnAssignPermissionFromRoleResponse()
            : base()
        {
        }
    }
}

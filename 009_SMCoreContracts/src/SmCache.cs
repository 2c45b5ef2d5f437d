/*
 * A cached snapshot of role information and storage connection settings. The role list is created
 * empty, but the storage connection array stays null until a caller assigns one, so readers must
 * check it.
 */
using System;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Management.Automation;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmCache : SmObject
    {
        public SmCache()
            : base()
        {
            this.RoleInfos = new List<SmRoleInfo>();
        }
        
        [DataMember(Order = 0)]
        public List<SmRoleInfo> RoleInfos { get; set; }
        
        [DataMember(Order = 1)]
        public SDConfigurationStorageConnectionSetting[] StorageConnections { get; set; }
    }
}

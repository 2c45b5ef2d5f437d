/*
 * Serializable record of one set of credentials plus the host, instance and target details they
 * apply to; Order values fix the element sequence in its data contract form.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Net.Security;


namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmAuth
    {
        [DataMember(Order = 0)]
        public Int64 Id { get; set; }
        [DataMember(Order = 1)]
        public string RunAsName { get; set; }
        [DataMember(Order = 2)]
        public SmAuthMode AuthMode { get; set; }
        [DataMember(Order = 3)]
        public string UserName { get; set; }
        [DataMember(Order = 4)]
        public string Passpharse { get; set; }
        [DataMember(Order = 5)]
        public string OwnerId { get; set; }
        [DataMember(Order = 6)]
        public string HostName { get; set; }
        [DataMember(Order = 7)]
        public string InstanceName { get; set; }
        [DataMember(Order = 8)]
        public string TargetURL { get; set; }
        /// <summary>
        /// Shares Order 8 with TargetURL; DataContractSerializer places members of equal Order by
        /// member name.
        /// </summary>
        [DataMember(Order = 8)]
        public bool CheckforAdministratorPrivilage { get; set; }
    }
}

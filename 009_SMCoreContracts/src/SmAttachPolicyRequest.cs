/*
 * Request and response contracts for attaching backup policies to a protection group. The request
 * names the policy and the group both by name and by id, along with the scheduler and its SQL
 * instance, the run-as credentials, and the hosts. The response returns the policy and group ids.
 * Members are serialized in the order of their Order values.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmAttachPolicyRequest : SmRequest
    {
        /// <summary>
        /// The empty lists let callers Add without null checks. DataContractSerializer does not run
        /// this constructor, so a deserialized request holds only what was sent.
        /// </summary>
        public SmAttachPolicyRequest()
        {
            // set defaults
            Hosts = new List<SmHost>();
            BackupPolicies = new List<string>();
        }

        [DataMember(Order = 0)]
        public string PolicyName { get; set; }
        [DataMember(Order = 1)]
        public long PolicyId { get; set; }
        [DataMember(Order = 2)]
        public string ProtectionGroupName { get; set; }
        [DataMember(Order = 3)]
        public long ProtectionGroupId { get; set; }
        [DataMember(Order = 4)]
        public string SchedulderName { get; set; }
        [DataMember(Order = 5)]
        public List<string> BackupPolicies { get; set; }
        [DataMember(Order = 6)]
        public long RunAsId { get; set; }
        [DataMember(Order = 7)]
        public string RunAsName { get; set; }
        [DataMember(Order = 8)]
        public SmObject SchedulerSQLInstance { get; set; } //SQL Instance where Protection Group manager resides
        [DataMember(Order = 9)]
        public bool ByPassRunAs { get; set; }
        [DataMember(Order = 10)]
        public List<SmHost> Hosts {get; set; }

    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmAttachPolicyResponse : SmResponse
    {
        [DataMember(Order = 0)]
        public long PolicyId { get; set; }
        [DataMember(Order = 1)]
        public long ProtectionGroupId { get; set; }
    }
}

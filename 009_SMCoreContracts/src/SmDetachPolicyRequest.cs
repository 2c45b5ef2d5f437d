/*
 * Request contract for detaching backup policies from a protection group. It names the policy and
 * the group by name and by id, plus the scheduler, its SQL instance and a list of backup policy
 * names.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    #region SCOM DetachPolicy Messages

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmDetachPolicyRequest : SmRequest
    {
        public SmDetachPolicyRequest()
        {
            // set defaults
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
        /// <summary>
        /// Here the SQL instance is member 6, while the attach request carries it as member 8,
        /// after its run-as fields.
        /// </summary>
        [DataMember(Order = 6)]
        public SmObject SchedulerSQLInstance { get; set; } //SQL Instance where Protection Group manager resides

    }
    #endregion
}

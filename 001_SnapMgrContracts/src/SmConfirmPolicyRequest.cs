using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using SMCoreContracts;
using System.ComponentModel.DataAnnotations;
using SMCoreContracts.Migration;

namespace SnapMgrContracts
{
    /// <summary>
    /// The parameter sent to SnapCenter from a Migration Assistant to confirm
    /// a Policy's identity, and its repository database state. The Migration
    /// Assistant should take care to put the desired confirmed values into the
    /// structure. All data is pulled out of the parameter, by SnapCenter, when
    /// confirming a Policy. This means that if the Migration Assistant wants
    /// to alter the name of a policy, then it should do so within this parameter.
    /// </summary>
    public class SmConfirmPolicyRequest : SmMigrationRequest 
    {
        /// <summary>
        /// Left null unless the caller sets it; an empty list and null may be handled differently
        /// by the receiver.
        /// </summary>
        [DataMemberAttribute]
        public List<SmPolicy> ConfirmPolicies { get; set; }
    }


    /// <summary>
    /// The response sent back from SnapCenter that might contain information
    /// about whether the DataSet was confirmed.
    /// </summary>
    public class SmConfirmPolicyResponse : SmResponse
    {
        // No additional Response data needed
    }
}

using System.Linq;
using System.Runtime.Serialization;
using SMCoreContracts;
using System.ComponentModel.DataAnnotations;
using SMCoreContracts.Migration;

namespace SnapMgrContracts
{
    /// <summary>
    /// The parameter sent to SnapCenter from a Migration Assistant to confirm
    /// a Dataset's identity, and its repository database state. The Migration
    /// Assistant should take care to put the desired confirmed values into the
    /// structure. All data is pulled out of the parameter, by SnapCenter, when
    /// confirming a Dataset. This means that if the Migration Assistant wants
    /// to alter the name of a dataset, then it should do so within this parameter.
    /// </summary>
    public class SmConfirmDatasetRequest : SmMigrationRequest
    {
        /// <summary>
        /// The class has no DataContract attribute, so this member attribute applies only when a
        /// data contract exists higher up the hierarchy.
        /// </summary>
        [DataMemberAttribute]
        public SmProtectionGroup ConfirmDataset { get; set; }
    }


    /// <summary>
    /// The response sent back from SnapCenter that might contain information
    /// about whether the DataSet was confirmed. 
    /// </summary>
    public class SmConfirmDatasetResponse : SmResponse
    {
        /// <summary>
        /// The counts default to 0 and SavedDataset to null when nothing is filled in.
        /// </summary>
        public int SuccessfulBackups { get; set; }
        public int FailedBackups { get; set; }

        public SmProtectionGroup SavedDataset { get; set; }
    }

}

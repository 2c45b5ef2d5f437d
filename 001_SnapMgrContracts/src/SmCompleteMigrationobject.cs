using System.Collections.Generic;
using System.Runtime.Serialization;
using SMCoreContracts;
using SMCoreContracts.Migration;

namespace SnapMgrContracts
{
    /// <summary>
    /// This is the parameter sent to SnapCenter when the user is asking
    /// to complete the migration process.
    /// </summary>
    [DataContract]
    public class SmCompleteMigrationRequest : SmMigrationRequest
    {
        /// <summary>
        /// Left null unless the caller sets it; no default list is created.
        /// </summary>
        [DataMember(Order = 0)]
        public List<SmProtectionGroup> Datasets { get; set; }
    }


    /// <summary>
    /// The response that is set back from SnapCenter's 
    /// CompleteMigrationResponse when the user asks the migration assistant
    /// to complete the migration process.
    /// </summary>
    public class SmCompleteMigrationResponse : SmResponse
    {
        /// <summary>
        /// This class has no DataContract attribute, so these counts travel only if SmResponse's
        /// serialization picks up public properties.
        /// </summary>
        public int SuccessfulBackups { get; set; }

        public int FailedBackups { get; set; }

    }
}

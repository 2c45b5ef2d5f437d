/*
 * Extends the shared script and schedule flags with verification-source flags (SnapMirror,
 * SnapVault) and flags for DBCC check options.
 */
namespace SnapMgrHelper.DataCollection
{
    public class VerificationWorkflow : ParentWorkflow
    {
        public bool SnapMirrorVerification { get; set; }

        public bool SnapVaultVerification { get; set; }

        public bool DBCCNoIndex { get; set; }

        public bool DBCCAllErrorMsgs { get; set; }

        public bool DBCCNoInfoMsgs { get; set; }

        public bool DBCCTabLock { get; set; }

        public bool DBCCPhysicalOnly { get; set; }
    }
}

/*
 * Declares the three restore phases: preparation, the restore itself, and post-restore cleanup.
 */
using SMCoreContracts;

namespace SnapDrivePlugIn
{
    public interface IRestoreStrategy
    {
        SmPreRestoreResponse PreRestore(SmPreRestoreRequest request);

        SmRestoreResponse Restore(SmRestoreRequest request);

        SmPostRestoreResponse PostRestore(SmPostRestoreRequest request);
    }
}

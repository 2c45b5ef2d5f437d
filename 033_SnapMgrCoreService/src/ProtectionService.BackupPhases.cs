using SMCoreContracts;
using SnapMgrHelper;

namespace SnapMgrCoreService
{
    /// <summary>
    /// The backup phases that belong to the database: each request is passed to the SQL
    /// plug-in's protection service on this host, as the backup workflow's own steps do.
    /// </summary>
    public partial class ProtectionService
    {
        public SmPreBackupResponse PreBackup(SmPreBackupRequest request)
        {
            return RestAdapter.InvokeUrl<SmPreBackupRequest, SmPreBackupResponse>(request, SmPluginCode.SMSQL, "SqlProtectionService", "PreBackup");
        }

        public SmPostBackupResponse PostBackup(SmPostBackupRequest request)
        {
            return RestAdapter.InvokeUrl<SmPostBackupRequest, SmPostBackupResponse>(request, SmPluginCode.SMSQL, "SqlProtectionService", "PostBackup");
        }

        public SmGetMetadataResponse GetMetadata(SmGetMetadataRequest request)
        {
            return RestAdapter.InvokeUrl<SmGetMetadataRequest, SmGetMetadataResponse>(request, SmPluginCode.SMSQL, "SqlProtectionService", "GetMetadata");
        }

        public SmPostVerificationCleanupResponse PostVerification(SmPostVerificationCleanupRequest request)
        {
            return RestAdapter.InvokeUrl<SmPostVerificationCleanupRequest, SmPostVerificationCleanupResponse>(request, SmPluginCode.SMSQL, "SqlProtectionService", "PostVerification");
        }
    }
}

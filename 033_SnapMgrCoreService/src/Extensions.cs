using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;

namespace SnapMgrCoreService
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// The exception as a failed result, logged by SmExceptionHandler under the given name.
        /// </summary>
        public static SMResult ToResult(this Exception ex, string memberName)
        {
            return SmExceptionHandler.ToResult(ex, memberName);
        }
    }

    public static class SnapshotLocatorInfoExtensions
    {
        /// <summary>
        /// The snapshot info of the given storage system and volume, or null.
        /// </summary>
        public static SmSnapshotLocatorInfo Find(this List<SmSnapshotLocatorInfo> infos, string storage, string volume)
        {
            return infos.FirstOrDefault(info => string.Equals(info.Storage, storage, StringComparison.OrdinalIgnoreCase)
                                                && string.Equals(info.Volume, volume, StringComparison.OrdinalIgnoreCase));
        }
    }
}

namespace SnapMgrCoreService.Workflows
{
    /// <summary>
    /// Flags that the clone and restore steps leave in the workflow context for later steps.
    /// </summary>
    public static class SmWorkflowContextExtension
    {
        private const string IgnoreCloneLicenseKey = "IgnoreCloneLicense";
        private const string FileSystemRestoreFailedKey = "FileSystemRestoreFailed";

        public static void SetIgnoreCloneLicense(this SmWorkflowContext context, bool ignore)
        {
            context.Set(IgnoreCloneLicenseKey, ignore);
        }

        public static void SetFileSystemRestoreFailed(this SmWorkflowContext context)
        {
            context.Set(FileSystemRestoreFailedKey, true);
        }

        public static bool IsFileSystemRestoreFailed(this SmWorkflowContext context)
        {
            return context.GetValueOrDefault(FileSystemRestoreFailedKey, false);
        }
    }
}

namespace SnapMgrHelper.Utils
{
    public static class SmResponseExtensions
    {
        /// <summary>
        /// RestoreHelper.IsValidResponse: a response came back with a result that is not a failure.
        /// </summary>
        public static bool IsValidResponse(this SmResponse response)
        {
            return SnapMgrCoreService.Workflows.Common.Restore.RestoreHelper.IsValidResponse(response);
        }

        /// <summary>
        /// The plug-in of the virtualization layer of the backup being restored: VSC when the
        /// backup has a VSC co-backup.
        /// </summary>
        public static SmPluginCode GetVirtualizationPluginCode(this SmRecoveryRequest request)
        {
            return request.BackupInfo != null && request.BackupInfo.CoBackups != null && request.BackupInfo.CoBackups.OfType<Vsc_Backup>().Any()
                ? SmPluginCode.VSC
                : SmPluginCode.NONE;
        }
    }
}

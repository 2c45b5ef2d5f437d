/*
 * Picks which restore strategy handles a recovery request, and every caller gets the same shared
 * strategy instances. The application strategy follows the plugin code of the first host plugin
 * entry: VSC or SMSQL. Any other code, or a request without host plugin info, gives null. The
 * file-system strategy is the virtual or the physical one, depending on whether RestoreHelper
 * reports a virtualized backup.
 */
using SMCoreContracts;
using SnapMgrContracts;
using System.Linq;

namespace SnapMgrCoreService.Workflows.Common.Restore
{
    public class RestoreFactory
    {
        private static readonly IRestoreStrategy vscRestoreStrategy = new VscRestoreStrategy();
        private static readonly IRestoreStrategy sqlRestoreStrategy = new SqlRestoreStrategy();
        private static readonly IRestoreStrategy virtualFileSystemRestoreStrategy = new VirtualFileSystemRestoreStrategy();
        private static readonly IRestoreStrategy physicalFileSystemRestoreStrategy = new PhysicalFileSystemRestoreStrategy();

        public static IRestoreStrategy GetApplicationRestoreStrategy(SmRecoveryRequest request)
        {
            IRestoreStrategy restorStrategy = null;

            if (request == null || request.HostEx == null || request.HostEx.HostPluginInfos == null || !request.HostEx.HostPluginInfos.Any())
            {
                LogUtility.WriteLog("RestoreFactory:Create - Invalid request");
                return restorStrategy;
            }

            // Only the first entry decides, even when the host lists several plugins.
            var firstOrDefault = request.HostEx.HostPluginInfos.First();
            var pluginCode = firstOrDefault.PluginCode;
            LogUtility.WriteLog("RestoreFactory:Create - PluginCode " + pluginCode.ToString());

            switch (pluginCode)
            {
                case SmPluginCode.VSC:
                    restorStrategy = vscRestoreStrategy; 
                    break;
                    
                case SmPluginCode.SMSQL:
                    restorStrategy = sqlRestoreStrategy;  
                    break;
            }

            return restorStrategy;
        }

        public static IRestoreStrategy GetFileSystemStrategy(SmRecoveryRequest request)
        {
            IRestoreStrategy fileSystemRestoreStrategy = RestoreHelper.IsVirtualizedBackup(request) ? virtualFileSystemRestoreStrategy : physicalFileSystemRestoreStrategy;

            return fileSystemRestoreStrategy;
        }
    }
}

using System.IO;
using System.Reflection;
using System.ServiceProcess;
using SnapMgrContracts;

namespace GaldaLor.SnapManager
{
    /// <summary>
    /// The plug-in's Windows service: hosts its four services in one process, so that they share
    /// SmSqlJobManager.Instance. Each service's endpoints come from the configuration file.
    /// </summary>
    public class SCSQLPluginService : ServiceBase
    {
        private readonly SqlServiceBase[] services =
        {
            new SqlManagementService(), new SqlProtectionService(), new SqlRecoveryService(), new SqlMigrationService()
        };

        public SCSQLPluginService()
        {
            ServiceName = SmSqlHelper.ServiceName;
        }

        public static void Main()
        {
            string baseDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            LogUtility.Initialize(SmSqlHelper.LogFileName, SmSqlHelper.PluginName, baseDirectory, Path.Combine(baseDirectory, "log"));
            ServiceBase.Run(new SCSQLPluginService());
        }

        protected override void OnStart(string[] args)
        {
            foreach (var service in services)
            {
                service.Start(null);
            }
        }

        protected override void OnStop()
        {
            foreach (var service in services)
            {
                service.Stop(null);
            }
        }
    }
}

/*
 * Windows service that starts twenty service providers in a fixed order and keeps each in its own
 * field. It then launches a background storage-connection query and a server-version caching task.
 * Once startup has succeeded, it opens a self-hosted Web API server whose base address comes from
 * app settings. On stop it passes each non-null provider a 5-second timeout and closes the server.
 * StartServiceProvider fills the fields by reference, and StopServiceProvider later reads them.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.ServiceProcess;
using System.Web.Http;
using System.Web.Http.SelfHost;
using GaldaLor.SnapManager.Log;
using SnapMgrContracts;
using SMCoreContracts;
using SnapMgrCoreService;
using SnapMgrHelper;
using System.Configuration;

namespace SMCoreServiceHost
{
    public class SnapMgrServiceHost : ServiceBase
    {
        /// <summary>
        /// Static, so it serializes the worker's storage-connection call across every instance and
        /// every start of this class in the process.
        /// </summary>
        private static readonly object syncLock = new object();

        private HostManagementService hostManagementService;
        private ProtectionService protectionService;
        private RecoveryService recoveryService;
        private PolicyManagementService policyManagementService;
        private SmCacheService cacheService;
        private SmConfigurationManagementService smConfigManagementService;
        private SnapMgrCloneMgmtService smCloneManagementService;
        private ProvisionService provisionService;
        private ProvisionHostService provisionHostService;
        private IscsiManagementService iscsiManagementService;
        private FCPManagementService fCPManagementService;
        private StorageResolutionService storageResolutionService;
        private SMCoreMigrationService migrationService;
        private IGroupService iGroupService;
        private SnapshotManagementService snapshotManagementService;
        private SnapMirrorService snapMirrorService;
        private ConfigurationService configurationService;
        private LunManagementService lunManagementService;
        private ProtectionGroupService protectionGroupService;
        private AluaManagementService aluaManagementService;
        /// <summary>
        /// Created once in the constructor, opened at the end of OnStart and closed at the end of
        /// OnStop.
        /// </summary>
        private readonly HttpSelfHostServer HttpSelfHostServer;

        public SnapMgrServiceHost()
        {
            InitializeComponent();

            var baseAddress = ConfigurationManager.AppSettings["ServicesBaseAddress"];
            // Only configured here. The server does not listen until OnStart opens it.
            var selfHostConfiguration = new HttpSelfHostConfiguration(baseAddress);
            // Under Mono each pending receive of the self-host holds a pool thread; the default (100 per
            // processor) takes the whole pool, and the services' own outgoing calls never get a thread.
            selfHostConfiguration.MaxConcurrentRequests = 10;
            // A path services/Foo/Bar under the base address selects controller Foo and action
            // Bar. There are no defaults, so both segments are required.
            selfHostConfiguration.Routes.MapHttpRoute(
                "RpcApi",
                "services/{controller}/{action}");

            HttpSelfHostServer = new HttpSelfHostServer(selfHostConfiguration);
        }

        /// <summary>
        /// The ref parameter lets one generic helper assign whichever caller field is passed, and
        /// the new() constraint lets it construct that field's type. The log lines bracket each
        /// start, so a hang or failure shows the last provider named.
        /// </summary>
        private void StartServiceProvider<T>(ref T provider)
            where T : SmServiceProvider, new()
        {
            string providerName = typeof(T).Name;
            LogUtility.WriteLog("Starting " + providerName);
            // ReSharper disable once RedundantAssignment
            provider = new T();
            // If Start throws, the exception reaches OnStart's catch, and the providers listed
            // after this one are never created.
            provider.Start(null);
            LogUtility.WriteLog("Started " + providerName);
        }

        protected override void OnStart(string[] args)
        {
            try
            {
                LogUtility.WriteLog("SnapManagerCoreServiceHost OnStart called");

                StartServiceProvider(ref hostManagementService);
                StartServiceProvider(ref protectionService);
                StartServiceProvider(ref recoveryService);
                StartServiceProvider(ref policyManagementService);
                StartServiceProvider(ref cacheService);
                StartServiceProvider(ref smConfigManagementService);
                StartServiceProvider(ref smCloneManagementService);
                StartServiceProvider(ref provisionService);
                StartServiceProvider(ref provisionHostService);
                StartServiceProvider(ref iscsiManagementService);
                StartServiceProvider(ref fCPManagementService);
                StartServiceProvider(ref storageResolutionService);
                StartServiceProvider(ref migrationService);
                StartServiceProvider(ref iGroupService);
                StartServiceProvider(ref snapshotManagementService);
                StartServiceProvider(ref snapMirrorService);
                StartServiceProvider(ref configurationService);
                StartServiceProvider(ref lunManagementService);
                StartServiceProvider(ref protectionGroupService);
                StartServiceProvider(ref aluaManagementService);

                #region Notify service worker thread

                // BackgroundWorker runs DoWork on a pool thread, so OnStart does not wait for the
                // storage connection query.
                BackgroundWorker serviceNotifyworker = new BackgroundWorker();
                serviceNotifyworker.DoWork +=
                    new DoWorkEventHandler(serviceNotifyworker_DoWork);
                serviceNotifyworker.RunWorkerAsync();
                #endregion

                // Uses the cacheService field started above and runs alongside the server opening
                // below.
                Task.Run(() =>
                {
                    cacheService.CacheServerVersion();
                });
            }
            catch (Exception e)
            {
                LogUtility.WriteLog(eLogLevel.Error, "OnStart failed " + e.Message);
                // Rethrowing makes the service start fail. The HTTP server is then never opened.
                throw e;
            }
            // Wait blocks OnStart until the server is listening. A failure to open surfaces here
            // wrapped in an AggregateException.
            HttpSelfHostServer.OpenAsync().Wait();
        }
        private void serviceNotifyworker_DoWork(object sender, DoWorkEventArgs e)
        {
            lock (syncLock)
            {
                // This local shadows the field of the same name, so the call uses a new instance
                // that is not started through StartServiceProvider.
                var cacheService = new SmCacheService();
                cacheService.GetStorageConnection(new SmGetStorageConnectionRequest());
            }
        }

        private void StopServiceProvider(SmServiceProvider provider)
        {
            // Skips fields left null, such as providers never created because OnStart failed
            // partway.
            if (provider != null)
            {
                string providerName = provider.GetType().Name;
                LogUtility.WriteLog("Stopping " + providerName);
                // The TimeSpan(0, 0, 5) is 0 hours, 0 minutes and 5 seconds, given to each
                // provider as its stop timeout.
                provider.Stop(null, new TimeSpan(0, 0, 5));
                LogUtility.WriteLog("Stopped " + providerName);
            }
        }

        protected override void OnStop()
        {
            StopServiceProvider(hostManagementService);
            StopServiceProvider(protectionService);
            StopServiceProvider(policyManagementService);
            StopServiceProvider(cacheService);
            StopServiceProvider(smConfigManagementService);
            StopServiceProvider(provisionService);
            StopServiceProvider(provisionHostService);
            StopServiceProvider(iscsiManagementService);
            StopServiceProvider(fCPManagementService);
            StopServiceProvider(storageResolutionService);
            StopServiceProvider(migrationService);
            StopServiceProvider(iGroupService);
            StopServiceProvider(snapshotManagementService);
            StopServiceProvider(snapMirrorService);
            StopServiceProvider(configurationService);
            StopServiceProvider(lunManagementService);
            StopServiceProvider(protectionGroupService);
            StopServiceProvider(aluaManagementService);
            // The server is closed after the providers are stopped. Wait holds OnStop until the
            // close completes.
            HttpSelfHostServer.CloseAsync().Wait();
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ServiceName = "SnapManagerCoreService";
        }

        #endregion
    }
}

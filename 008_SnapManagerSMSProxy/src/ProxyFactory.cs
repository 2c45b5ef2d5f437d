/*
 * Holds one shared proxy per service contract and hands each out through a static property, so all
 * callers in the process use the same instances. The static field initializers construct every
 * proxy first. The static constructor then registers a ProxyServiceManager with ServiceLocator and
 * sets its UseWebService flag from the UseWebService app setting, a flag that PluginProxy checks
 * on each call.
 */
using System;
using SnapMgrContracts;
using System.Configuration;

namespace SnapManager.SMSProxy
{
    /// <summary>
    /// The first access to any member runs initialization once; if initialization throws, as with a
    /// malformed UseWebService value, every later access fails with TypeInitializationException.
    /// </summary>
    public static class ProxyFactory
    {
        /// <summary>
        /// One JobsProxy backs both job properties. It must stay above the two fields below because
        /// static initializers run in textual order, and moving it after them would leave them
        /// null.
        /// </summary>
        private static readonly JobsProxy _jobsProxy = new JobsProxy();
        private static readonly IJobStatus _jobStatusProxy = _jobsProxy;
        private static readonly IJobManagement _jobManagementProxy = _jobsProxy;
        private static readonly ISMDiscoveryService _DiscoveryProxy = new DiscoveryProxy();
        private static readonly ISmBackupRepository _BackupRepositoryProxy = new BackupMetadataProxy();
        private static readonly IPlugin _pluginProxy = new PluginProxy();
        private static readonly ISMPolicy _policyProxy = new PolicyProxy();
        private static readonly ISMHostService _hostProxy = new HostProxy();
        private static readonly IProtectionGroup _protectionProxy = new ProtectionProxy();
        private static readonly ISMBackupService _backupProxy = new BackupProxy();
        private static readonly ISMHostGroupService _hostGroupProxy = new HostGroupProxy();
        private static readonly ISMStorageService _storageProxy = new StorageProxy();
        private static readonly IHypervisor _hypervisorProxy = new HypervisorProxy();
        private static readonly IRbac _rbacProxy = new RbacProxy();
        private static readonly ISMReportService _reportProxy = new ReportProxy();
        private static readonly ISMCloneManagementService _cloneProxy = new CloneManagementProxy();
        private static readonly ISMRestoreService _restoreProxy = new RestoreProxy();
        private static readonly ISMVericationMgtService _verificationProxy = new VerificationProxy();

        /// <summary>
        /// Public, so it can be called again; what a repeat registration does depends on
        /// ServiceLocator.RegisterService.
        /// </summary>
        public static void RegisterService()
        {
            ServiceLocator.RegisterService(new ProxyServiceManager<IServiceManager>());
        }

        /// <summary>
        /// Runs after all field initializers above. Registration comes first because the next line
        /// sets the flag on ServiceLocator.ServiceManager.
        /// </summary>
        static ProxyFactory()
        {
            RegisterService();
            // Convert.ToBoolean on a string gives false for a missing (null) setting and accepts
            // "true" or "false" in any case. Any other text throws FormatException, which fails
            // type initialization.
            ServiceLocator.ServiceManager.UseWebService = Convert.ToBoolean(ConfigurationManager.AppSettings["UseWebService"]);
        }

        /// <summary>
        /// Each property returns the same instance on every access; no property creates a proxy
        /// lazily.
        /// </summary>
        public static ISMRestoreService RestoreProxy
        {
            get { return _restoreProxy; }
        }

        public static IRbac RbacProxy
        {
            get { return _rbacProxy; }
        }

        public static ISMStorageService StorageProxy
        {
            get { return _storageProxy; }
        }

        public static ISMHostGroupService HostGroupProxyManager
        {
            get { return _hostGroupProxy; }
        }
        public static IProtectionGroup ProtectionProxyManager
        {
            get { return _protectionProxy; }
        }
        public static ISMHostService HostProxyManager
        {
            get { return _hostProxy; }
        }
        public static ISMPolicy PolicyProxyManager
        {
            get { return _policyProxy; }
        }
        /// <summary>
        /// Returns the single _jobsProxy object viewed as IJobStatus; JobManagementProxyManager
        /// returns that same object.
        /// </summary>
        public static IJobStatus  JobStatusProxyManager
        {
            get { return _jobStatusProxy; }
        }
        public static IJobManagement  JobManagementProxyManager
        {
            get { return _jobManagementProxy; }
        }

        public static ISMDiscoveryService DiscoveryProxyManager
        {
            get { return _DiscoveryProxy; }
        }

        public static ISmBackupRepository  BackupRepositoryProxy
        {
            get { return _BackupRepositoryProxy; }
        }

        public static IPlugin PluginProxy
        {
            get { return _pluginProxy; }
        }

        public static ISMBackupService BackupProxy
        {
            get { return _backupProxy; }
        }

         public static IHypervisor  HypervisorProxy
        {
            get { return _hypervisorProxy; }
        }

         public static ISMReportService  ReportProxy
         {
             get { return _reportProxy; }
         }

         public static ISMCloneManagementService CloneManagementProxy
         {
             get { return _cloneProxy; }
         }

         public static ISMVericationMgtService VerificationProxy
         {
             get { return _verificationProxy; }
         }
    }
}

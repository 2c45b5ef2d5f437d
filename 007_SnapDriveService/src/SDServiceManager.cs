/*
 * Starts and stops the Windows service's WCF endpoints. One shared manager creates a ServiceHost
 * for each provider type and opens them in a fixed sequence; later it closes each one and clears
 * its field. Initialize opens the endpoints, queues cache population on the thread pool, starts an
 * EMS helper only when a given uninstall registry key is absent, and writes a start event.
 * UnInitialize writes a stopping event, closes the endpoints, stops the helper if one was made and
 * writes a stopped event. Each public method catches and logs failures instead of passing them to
 * its caller, and UnInitialize expects Initialize to have run first.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Configuration;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.ServiceProviders;
using SnapDrive.Pelnetia.Core.Hypervisor.VMWare;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Core;
using SnapDrivePlugIn;
using System.Diagnostics;

namespace SnapDrive.Service
{
    /// <summary>
    /// This class is responsible for opening and closing services endpoints
    /// This class is a singleton since there are always only one instance of
    /// the windows service and also does not follow abstract factory pattern
    /// since this is not a generic service set but a concrete one
    /// </summary>
    public class SDServiceManager
    {
        #region Member variables
        /// <summary>
        /// The only instance, built by the type's static initializer when the class is first used.
        /// The private constructor keeps other code from making more, and Instance hands out this
        /// object.
        /// </summary>
        private static readonly SDServiceManager sdServiceManager = new SDServiceManager();

        /// <summary>
        /// Each field holds the host for one provider type. It is null until
        /// InitializeServiceEndpoints reaches that provider, and null again after
        /// UnInitializeServiceEndpoints closes it. The closing code dereferences every one of these
        /// fields without a check.
        /// </summary>
        private ServiceHost sdSnapshotServiceHost;
        private ServiceHost sdLogServiceHost;
        private ServiceHost sdDiscoveryServiceHost;
        private ServiceHost sdVirtualizationServiceHost;
        private ServiceHost sdConfigurationServiceHost;
        private ServiceHost sdStorageResolutionHost;
        private ServiceHost sdCIFSShadowCopyManagement;
        private ServiceHost sdSnapRemoteManagement;
        private ServiceHost sdAdministrationManagement;
        private ServiceHost sdProvisioningManagement;
        private ServiceHost sdIscsiManagement;
        private ServiceHost sdFcpManagement;
        private ServiceHost sdDebugSystemManagement;
        private ServiceHost sdPortSetManagement;
        private ServiceHost sdProvisioning;
        private ServiceHost sdPlugIn;
        private ServiceHost sdSnapdriveManagement;
        private ServiceHost salIgroupManagement;
        private ServiceHost sdFlashRaySupport;
        private ServiceHost sdVssSupport;
        private ServiceHost sdVMWareManagement;
        private ServiceHost sdCloneSplitManagement;
        private ServiceHost sdAluaManagement;
        /// <summary>
        /// The explicit null initializers change nothing, since reference fields already default to
        /// null. These hosts are opened near the end of InitializeServiceEndpoints and closed at
        /// the end of UnInitializeServiceEndpoints.
        /// </summary>
        private ServiceHost salVolumeManagement = null;
        private ServiceHost salVolumeCloneManagement = null;
        private ServiceHost salSnapshotManagement = null;
        private ServiceHost salVserverManagement = null;
        private ServiceHost salSnapMirrorManagement = null;
        private ServiceHost salAsupManagement = null;
        /// <summary>
        /// Static, so a single value is shared across the process. Initialize sets it only when the
        /// uninstall registry key is missing; otherwise it stays null, which is why UnInitialize
        /// tests it before calling Uninitialize.
        /// </summary>
        private static EMSHelper emsHelper;
        #endregion

        #region Constructors
        /// <summary>
        /// Private so that Instance is the only way other code can reach the manager.
        /// </summary>
        private SDServiceManager()
        {
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Returns the same object on every call. No lock is needed because the field is assigned
        /// once, before any read, by the static initializer.
        /// </summary>
        public static SDServiceManager Instance
        {
            get
            {
                return sdServiceManager;
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Initializes all service endpoints
        /// </summary>
        public void InitializeServiceEndpoints()
        {
            // Every provider goes through the same steps. A ServiceHost is built for the provider
            // type, with endpoints and bindings taken from the application's service model
            // configuration for that type. It is then opened between two trace lines. The steps
            // run strictly in order inside one try. If any constructor or Open throws, the hosts
            // opened earlier stay open, the later fields are not assigned, and the error is only
            // logged; the method still returns normally.
            try
            {
                // Paired with LogEndFunction in the finally block, so the end marker is written
                // even when a host fails to open.
                PelnetiaLogger.LogBeginFunction();

                // Snapshot service provider
                sdSnapshotServiceHost = new ServiceHost(typeof(SDSnapshotServiceProvider));
                // The trace before each Open names the provider. The last "Initializing" line
                // without a matching "-Done" line therefore identifies the host whose construction
                // or Open threw.
                PelnetiaLogger.LogTrace("Initializing Snapshot service provider");
                // Open is synchronous: it returns once the listeners are up, or it throws. The
                // "-Done" trace that follows is written only on success.
                sdSnapshotServiceHost.Open();
                PelnetiaLogger.LogTrace("Initializing Snapshot service provider-Done");

                // Discovery service provider
                sdDiscoveryServiceHost = new ServiceHost(typeof(SDDiscoveryServiceProvider));
                PelnetiaLogger.LogTrace("Initializing Discovery service provider");
                sdDiscoveryServiceHost.Open();
                PelnetiaLogger.LogTrace("Initializing Discovery service provider-Done");

                // Virutalization service provider
                sdVirtualizationServiceHost = new ServiceHost(typeof(SDVirtualizationServiceProvider));
                PelnetiaLogger.LogTrace("Initializing Virtualization service provider");
                sdVirtualizationServiceHost.Open();
                PelnetiaLogger.LogTrace("Initializing Virtualization service provider-Done");

                // Configuration service provider
                sdConfigurationServiceHost = new ServiceHost(typeof(SDConfigurationServiceProvider));
                PelnetiaLogger.LogTrace("Initializing Configuration service provider");
                sdConfigurationServiceHost.Open();
                PelnetiaLogger.LogTrace("Initializing Configuration service provider-Done");

                // Storage resolution service provider
                sdStorageResolutionHost = new ServiceHost(typeof(SDStorageFootprintProvider));
                PelnetiaLogger.LogTrace("Initializing Storage resolution service provider");
                sdStorageResolutionHost.Open();
                PelnetiaLogger.LogTrace("Initializing Storage resolution service provider-Done");

                // CIFS shadow copy management service provider
                sdCIFSShadowCopyManagement = new ServiceHost(typeof(CIFSShadowCopyManager));
                PelnetiaLogger.LogTrace("Initializing CIFS ShadowCopy Management service provider");
                sdCIFSShadowCopyManagement.Open();
                PelnetiaLogger.LogTrace("Initializing CIFS ShadowCopy Management service provider-Done");

                // Snapshot remote management service provider
                sdSnapRemoteManagement = new ServiceHost(typeof(SDSnapRemoteServiceProvider));
                PelnetiaLogger.LogTrace("Initializing Snapshot remote service provider");
                sdSnapRemoteManagement.Open();
                PelnetiaLogger.LogTrace("Initializing Snapshot remote service provider-Done");

                // Administration/ Ems Autosupport management service provider
                sdAdministrationManagement = new ServiceHost(typeof(SDAdminServiceProvider));
                PelnetiaLogger.LogTrace("Initializing Administration service provider");
                sdAdministrationManagement.Open();
                PelnetiaLogger.LogTrace("Initializing Administration service provider-Done");               

                // Provisioning management service provider
                sdProvisioningManagement = new ServiceHost(typeof(ProvisioningManager));
                PelnetiaLogger.LogTrace("Initializing Provisioning Management service provider");
                sdProvisioningManagement.Open();
                PelnetiaLogger.LogTrace("Initializing Provisioning Management service provider-Done");

                // iSCSI service provider
                sdIscsiManagement = new ServiceHost(typeof(SDiSCSIManagementServiceProvider));
                PelnetiaLogger.LogTrace("Initializing iSCSI service provider");
                sdIscsiManagement.Open();
                PelnetiaLogger.LogTrace("Initializing iSCSI service provider-Done");

                // FCP service provider
                sdFcpManagement = new ServiceHost(typeof(SDFCPManagementServiceProvider));
                PelnetiaLogger.LogTrace("Initializing FCP service provider");
                sdFcpManagement.Open();
                PelnetiaLogger.LogTrace("Initializing FCP service provider-Done");

                // AluaDebugSystem service provider
                sdDebugSystemManagement = new ServiceHost(typeof(SDDebugSystemProvider));
                PelnetiaLogger.LogTrace("Initializing SDDebugSystem service provider");
                sdDebugSystemManagement.Open();
                PelnetiaLogger.LogTrace("Initializing SDDebugSystem service provider-Done");

                //Port Set Service Provider 
                sdPortSetManagement = new ServiceHost(typeof(SDPortSetManagementServiceProvider));
                PelnetiaLogger.LogTrace("Initializing SDPortSetManagement service provider");
                sdPortSetManagement.Open();
                PelnetiaLogger.LogTrace("Initializing SDPortSetManagement service provider-Done");

                //Storage Provisioning Service Provider 
                sdProvisioning = new ServiceHost(typeof(SDProvisioningServiceProvider));
                PelnetiaLogger.LogTrace("Initializing SDProvisioning service provider");
                sdProvisioning.Open();
                PelnetiaLogger.LogTrace("Initializing SDProvisioning service provider-Done");

                // Plug-in service provider
                sdPlugIn = new ServiceHost(typeof(SnapDrivePlugIn.SnapDrivePlugIn));
                PelnetiaLogger.LogTrace("Initializing Snapdrive plug-in");
                // The host is opened before it is stored in the plug-in's static svcHost field
                // below. That field therefore receives only a host that opened. If Open throws,
                // svcHost keeps whatever it held before.
                sdPlugIn.Open();

                // VID/PPME will use SnapDriveService.svcHost for vdi control channel
                SnapDrivePlugIn.SnapDrivePlugIn.svcHost = sdPlugIn;
                // Written after svcHost is assigned, so "-Done" here means the plug-in host is
                // both open and published to the plug-in class.
                PelnetiaLogger.LogTrace("Initializing Snapdrive plug-in-Done");

                //SnapDrive Management Service Provder(SnapdriveManagementProvider) Server End                
                sdSnapdriveManagement = new ServiceHost(typeof(SDManagementServiceProvider));
                PelnetiaLogger.LogTrace("Initializing SDManagement service provider");
                sdSnapdriveManagement.Open();
                PelnetiaLogger.LogTrace("Initializing SDManagement service provider-Done");

                //VSS Service Provider Server End
                sdVssSupport = new ServiceHost(typeof(VSSServiceProvider));
                PelnetiaLogger.LogTrace("Initializing VSS service provider");
                sdVssSupport.Open();
                PelnetiaLogger.LogTrace("Initializing VSS service provider-Done");

                //VMWareManagement service provider
                sdVMWareManagement = new ServiceHost(typeof(VMWareManagementServiceProvider));
                PelnetiaLogger.LogTrace("Initializing VMWareManagementServiceProvider");
                sdVMWareManagement.Open();
                PelnetiaLogger.LogTrace("Initializing VMWareManagementServiceProvider-Done");

                //SDCloneSplitService service provider
                sdCloneSplitManagement = new ServiceHost(typeof(SDCloneSplitServiceProvider));
                PelnetiaLogger.LogTrace("Initializing SDCloneSplit service provider");
                sdCloneSplitManagement.Open();
                PelnetiaLogger.LogTrace("Initializing SDCloneSplit service provider-Done");                

                //SDAluaManagement service provider
                sdAluaManagement = new ServiceHost(typeof(SDAluaManagementServiceProvider));
                PelnetiaLogger.LogTrace("Initializing SDAluaManagement service provider");
                sdAluaManagement.Open();
                PelnetiaLogger.LogTrace("Initializing SDAluaManagement service provider-Done");

                // Same construct-then-open pattern as above. The field prefixes (sal, sd) differ
                // from the neighbouring hosts, but the code treats all hosts alike.
                salIgroupManagement = new ServiceHost(typeof(IgroupManager));
                PelnetiaLogger.LogTrace("Initializing Igroup manager");
                salIgroupManagement.Open();
                PelnetiaLogger.LogTrace("Initializing Igroup manager-Done");

                // The field sdFlashRaySupport hosts LUNManagementManager. The open trace calls it
                // the LUN management manager, while the shutdown trace calls it the FlashRay LUN
                // management provider, so log searches need both wordings.
                sdFlashRaySupport = new ServiceHost(typeof(LUNManagementManager));
                PelnetiaLogger.LogTrace("Initializing LUN management manager");
                sdFlashRaySupport.Open();
                PelnetiaLogger.LogTrace("Initializing LUN management manager-Done");

                // Ems Autosupport service provider
                salAsupManagement = new ServiceHost(typeof(EmsAutosupportServiceProvider));
                PelnetiaLogger.LogTrace("Initializing EmsAutosupportServiceProvider");
                salAsupManagement.Open();
                PelnetiaLogger.LogTrace("Initializing EmsAutosupportServiceProvider-Done");

                // Snap Mirror service provider
                salSnapMirrorManagement = new ServiceHost(typeof(SnapMirrorManager));
                PelnetiaLogger.LogTrace("Initializing SnapMirrorManager");
                salSnapMirrorManagement.Open();
                PelnetiaLogger.LogTrace("Initializing SnapMirrorManager-Done");

                // Snapshot management service provider
                salSnapshotManagement = new ServiceHost(typeof(SnapshotManagementServiceProvider));
                PelnetiaLogger.LogTrace("Initializing SnapshotManagementServiceProvider");
                salSnapshotManagement.Open();
                PelnetiaLogger.LogTrace("Initializing SnapshotManagementServiceProvider-Done");

                // Volume clone management service provider
                salVolumeCloneManagement = new ServiceHost(typeof(VolumeSplitServiceProvider));
                PelnetiaLogger.LogTrace("Initializing VolumeSplitServiceProvider");
                salVolumeCloneManagement.Open();
                PelnetiaLogger.LogTrace("Initializing VolumeSplitServiceProvider-Done");

                // Volume management service provider
                salVolumeManagement = new ServiceHost(typeof(VolumeManagementServiceProvider));
                PelnetiaLogger.LogTrace("Initializing VolumeManagementServiceProvider");
                salVolumeManagement.Open();
                PelnetiaLogger.LogTrace("Initializing VolumeManagementServiceProvider-Done");

                // Vserver management service provider
                salVserverManagement = new ServiceHost(typeof(VserverManagementServiceProvider));
                PelnetiaLogger.LogTrace("Initializing VserverManagementServiceProvider");
                salVserverManagement.Open();
                PelnetiaLogger.LogTrace("Initializing VserverManagementServiceProvider-Done");

                // Log manager
                sdLogServiceHost = new ServiceHost(typeof(LogManager));
                // SMCore asks a plug-in for its logs and log settings at <its endpoint>/GetLogs and /SetLogSettings,
                // where the plug-in's host listens: each Web HTTP endpoint here listens at its own route below it.
                foreach (ServiceEndpoint endpoint in sdLogServiceHost.Description.Endpoints)
                {
                    // Only endpoints using WebHttpBinding get a separate listen address. Endpoints
                    // with any other binding keep listening at their configured address.
                    if (endpoint.Binding is WebHttpBinding)
                    {
                        // ListenUri becomes the endpoint address, then "/", then the name of the
                        // contract's first operation. For example, an endpoint at address A whose
                        // contract starts with GetLogs listens at A/GetLogs, while its logical
                        // address stays A. A contract with no operations makes Operations[0]
                        // throw, and the outer catch logs that. The change has to happen before
                        // Open, because the host builds its listeners from the description when it
                        // opens.
                        endpoint.ListenUri = new Uri(endpoint.Address.Uri + "/" + endpoint.Contract.Operations[0].Name);
                    }
                }
                PelnetiaLogger.LogTrace("Initializing Log collection service provider");
                // Opened last, after its endpoints were adjusted. A failure in any earlier host
                // ends the sequence before this point, so the log service then never opens.
                sdLogServiceHost.Open();
                PelnetiaLogger.LogTrace("Initializing Log collection service provider-Done");
            }
            catch (Exception ex)
            {
                // The exception is logged, not rethrown. Initialize goes on with the cache and EMS
                // steps however many hosts actually opened.
                PelnetiaLogger.LogError("An error occured while initializing SnapDrive webservice endpoints", ex);
            }
            finally
            {
                // Runs on both the success and failure paths, closing the LogBeginFunction pair.
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Un-initializes all service endpoints
        /// </summary>
        public void UnInitializeServiceEndpoints()
        {
            // Closes the hosts in roughly the order they were opened. The exception is the log
            // host, which is closed second although it was opened last. Each Close is followed by
            // clearing the field. The sequence assumes every field holds a host. A null field, as
            // left by a partial or absent initialization, throws at its Close call; the catch logs
            // it, and hosts after that point are neither closed nor cleared.
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Snapshot service provider
                PelnetiaLogger.LogTrace("Closing Snapshot service provider");
                // ServiceHost.Close shuts down gracefully: it lets calls in progress finish within
                // the host's close timeout and throws if that runs out, which also ends this
                // sequence.
                sdSnapshotServiceHost.Close();
                // Clearing the field after a successful Close lets a later
                // InitializeServiceEndpoints build a fresh host. A closed ServiceHost cannot be
                // opened again.
                sdSnapshotServiceHost = null;
                PelnetiaLogger.LogTrace("Closing Snapshot service provider-Done");

                // Log manager
                PelnetiaLogger.LogTrace("Closing Log service provider");
                // Closed right after the snapshot host, although InitializeServiceEndpoints opens
                // it last. Nothing in this class depends on either order.
                sdLogServiceHost.Close();
                sdLogServiceHost = null;
                PelnetiaLogger.LogTrace("Closing Log service provider-Done");

                // Discovery service provider
                PelnetiaLogger.LogTrace("Closing Discovery service provider");
                sdDiscoveryServiceHost.Close();
                sdDiscoveryServiceHost = null;
                PelnetiaLogger.LogTrace("Closing Discovery service provider-Done");

                // Virutalization service provider
                PelnetiaLogger.LogTrace("Closing Virtualization service provider");
                sdVirtualizationServiceHost.Close();
                sdVirtualizationServiceHost = null;
                PelnetiaLogger.LogTrace("Closing Virtualization service provider-Done");

                // Configuration service provider
                PelnetiaLogger.LogTrace("Closing Configuration service provider");
                sdConfigurationServiceHost.Close();
                sdConfigurationServiceHost = null;
                PelnetiaLogger.LogTrace("Closing Configuration service provider-Done");

                // Storage resolution service provider
                PelnetiaLogger.LogTrace("Closing Storage resolution service provider");
                sdStorageResolutionHost.Close();
                sdStorageResolutionHost = null;
                PelnetiaLogger.LogTrace("Closing Storage resolution service provider-Done");

                // CIFS shadow copy management service provider
                PelnetiaLogger.LogTrace("Closing CIFS shadow copy management service provider");
                sdCIFSShadowCopyManagement.Close();
                sdCIFSShadowCopyManagement = null;
                PelnetiaLogger.LogTrace("Closing CIFS shadow copy management service provider-Done");

                // Snapshot remote management service provider
                PelnetiaLogger.LogTrace("Closing Snapshot remote managament service provider");
                sdSnapRemoteManagement.Close();
                sdSnapRemoteManagement = null;
                PelnetiaLogger.LogTrace("Closing Snapshot remote managament service provider-Done");

                // Administration/ Ems Autosupport management service provider
                PelnetiaLogger.LogTrace("Closing Admin/Ems Autosupport management service provider");
                sdAdministrationManagement.Close();
                sdAdministrationManagement = null;
                PelnetiaLogger.LogTrace("Closing Admin/Ems Autosupport management service provider-Done");

                // Provisioning management service provider
                PelnetiaLogger.LogTrace("Closing Provisioning management service provider");
                sdProvisioningManagement.Close();
                sdProvisioningManagement = null;
                PelnetiaLogger.LogTrace("Closing Provisioning management service provider-Done");

                //iSCSI service provider
                PelnetiaLogger.LogTrace("Closing iSCSI service provider");
                sdIscsiManagement.Close();
                sdIscsiManagement = null;
                PelnetiaLogger.LogTrace("Closing iSCSI service provider-Done");

                //FCP service provider
                PelnetiaLogger.LogTrace("Closing FCP service provider");
                sdFcpManagement.Close();
                sdFcpManagement = null;
                PelnetiaLogger.LogTrace("Closing FCP service provider-Done");

                //AluaDebugSystem service provider
                PelnetiaLogger.LogTrace("Closing SDDebugSystem service provider");
                sdDebugSystemManagement.Close();
                sdDebugSystemManagement = null;
                PelnetiaLogger.LogTrace("Closing SDDebugSystem service provider-Done");

                //sd PortSetManagement services
                PelnetiaLogger.LogTrace("Closing SDPortSetManagement service provider");
                sdPortSetManagement.Close();
                sdPortSetManagement = null;
                PelnetiaLogger.LogTrace("Closing SDPortSetManagement service provider-Done");

                //SD Storage Provision Services 
                PelnetiaLogger.LogTrace("Closing SDProvisioning service provider");
                sdProvisioning.Close();
                sdProvisioning = null;
                PelnetiaLogger.LogTrace("Closing SDProvisioning service provider-Done");

                // Plug-in service provider
                PelnetiaLogger.LogTrace("Closing Snapdrive plug-in");
                // This closes the same object that SnapDrivePlugIn.svcHost refers to. Only the
                // manager's own field is cleared here.
                sdPlugIn.Close();
                sdPlugIn = null;
                PelnetiaLogger.LogTrace("Closing Snapdrive plug-in-Done");

                //SnapDrive Management Service Provider Server End
                PelnetiaLogger.LogTrace("Closing SDManagement service provider");
                sdSnapdriveManagement.Close();
                sdSnapdriveManagement = null;
                PelnetiaLogger.LogTrace("Closing SDManagement service provider-Done");

                //IgroupManagment Service Provider Server End
                PelnetiaLogger.LogTrace("Closing IgroupManagement service provider");
                salIgroupManagement.Close();
                salIgroupManagement = null;
                PelnetiaLogger.LogTrace("Closing IgroupManagement service provider-Done");
                
                //Flash Ray Service Provider Server End
                PelnetiaLogger.LogTrace("Closing FlashRay LUN management service provider");
                // The field named sdFlashRaySupport holds the LUNManagementManager host opened in
                // InitializeServiceEndpoints.
                sdFlashRaySupport.Close();
                sdFlashRaySupport = null;
                PelnetiaLogger.LogTrace("Closing FlashRay LUN management service provider-Done");

                //VSS Service Provider Server End
                PelnetiaLogger.LogTrace("Closing vss service provider");
                sdVssSupport.Close();
                sdVssSupport = null;
                PelnetiaLogger.LogTrace("Closing vss service provider-Done");

                //VMWare Service Provider Server End
                PelnetiaLogger.LogTrace("Closing vmwaremanagement service provider");
                sdVMWareManagement.Close();
                sdVMWareManagement = null;
                PelnetiaLogger.LogTrace("Closing vmwaremanagement service provider-Done");

                //SDCloneSplit Service Provider Server End
                PelnetiaLogger.LogTrace("Closing SDCloneSplit service provider");
                sdCloneSplitManagement.Close();
                sdCloneSplitManagement = null;
                PelnetiaLogger.LogTrace("Closing SDCloneSplit service provider-Done");

                //SdAluaManagement Service Provider Server End
                PelnetiaLogger.LogTrace("Closing SDAluaManagement service provider");
                sdAluaManagement.Close();
                sdAluaManagement = null;
                PelnetiaLogger.LogTrace("Closing SDAluaManagement service provider-Done");

                // Ems Autosupport service provider
                PelnetiaLogger.LogTrace("Closing EmsAutosupportServiceProvider");
                salAsupManagement.Close();
                salAsupManagement = null;
                PelnetiaLogger.LogTrace("Closing EmsAutosupportServiceProvider-Done");

                // Snap Mirror service provider
                PelnetiaLogger.LogTrace("Closing SnapMirrorManager");
                salSnapMirrorManagement.Close();
                salSnapMirrorManagement = null;
                PelnetiaLogger.LogTrace("Closing SnapMirrorManager-Done");
                
                // Snapshot management service provider
                PelnetiaLogger.LogTrace("Closing SnapshotManagementServiceProvider");
                salSnapshotManagement.Close();
                salSnapshotManagement = null;
                PelnetiaLogger.LogTrace("Closing SnapshotManagementServiceProvider-Done");

                // Volume clone management service provider
                PelnetiaLogger.LogTrace("Closing VolumeSplitServiceProvider");
                salVolumeCloneManagement.Close();
                salVolumeCloneManagement = null;
                PelnetiaLogger.LogTrace("Closing VolumeSplitServiceProvider-Done");

                // Volume management service provider
                PelnetiaLogger.LogTrace("Closing VolumeManagementServiceProvider");
                salVolumeManagement.Close();
                salVolumeManagement = null;
                PelnetiaLogger.LogTrace("Closing VolumeManagementServiceProvider-Done");

                // Vserver management service provider
                PelnetiaLogger.LogTrace("Closing VserverManagementServiceProvider");
                // The last Close. If every earlier Close succeeded, all host fields are null when
                // the method returns, so InitializeServiceEndpoints can be called again.
                salVserverManagement.Close();
                salVserverManagement = null;
                PelnetiaLogger.LogTrace("Closing VserverManagementServiceProvider-Done");
            }
            catch (Exception ex)
            {
                // Logged, not rethrown, so UnInitialize still goes on to stop the EMS helper and
                // write its final event.
                PelnetiaLogger.LogError("An error occured while un-initializing SnapDrive webservice endpoints", ex);
            }
            finally
            {
                // Written whether or not every host closed.
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Initializes base service tasks and the service endpoints
        /// </summary>
        public void Initialize()
        {
            // The steps run in order: endpoints, background cache work, optional EMS helper, start
            // event. InitializeServiceEndpoints handles its own errors, so a host that fails to
            // open never reaches this catch, and the start event is still written.
            // QueueUserWorkItem returns at once, so cache population runs alongside the remaining
            // steps and alongside calls already arriving on the opened endpoints. Failures inside
            // that work item are not caught here.
            try
            {
                // Paired with LogEndFunction in the finally block below.
                PelnetiaLogger.LogBeginFunction();

                // Begin initialization of service endpoints
                InitializeServiceEndpoints();

                // Initialize cache and pre-populate it with existing storage filers
                System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(
                    SDServiceManagerHelper.InitializeCache));

                // check if unIstaller registry entry is present or not for EMS.
                bool registryExists = RegistryManager.IsKeyExists(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{3F29BA2D-F761-4A6C-AC76-EB07B5D1B713}");

                // When the key exists, emsHelper keeps its current value (null on a first start),
                // and UnInitialize then skips the helper.
                if (!registryExists)
                {
                    // Assigned before Initialize is called. If the helper's Initialize throws,
                    // emsHelper is still non-null and UnInitialize will still call Uninitialize on
                    // it.
                    emsHelper = new EMSHelper();
                    // Runs synchronously. If it throws, the catch below logs the error and writes
                    // the error event, and the start event is skipped.
                    emsHelper.Initialize();
                }

                // Reached only when every earlier step returned normally. Otherwise the error path
                // writes a different event, so each call logs one of the two unless the logger
                // itself throws.
                PelnetiaLogger.LogEvent(EventLogEntryType.Information, 1L, 
                    100L, "8.0");
            }
            catch (Exception ex)
            {
                // Covers failures from queuing the cache work, the registry lookup, the EMS helper
                // and the start event. Endpoint failures are handled inside
                // InitializeServiceEndpoints and never arrive here.
                PelnetiaLogger.LogError("An error occured while initializing SnapDrive service", ex);

                // Passes "-1" and the exception message as extra arguments, so the event log entry
                // carries the failure text alongside the error event.
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 1L,
                    3221488142L, "-1", ex.Message);
            }
            catch
            {
                // A bare catch after catch (Exception) handles thrown objects that do not derive
                // from Exception. This path writes only a log line, no event log entry.
                PelnetiaLogger.LogError("An unknown error occured while initializing SnapDrive service");
            }
            finally
            {
                // Closes the LogBeginFunction pair on every path.
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Counterpart of Initialize: it writes a stopping event, closes all endpoints, stops the
        /// EMS helper when Initialize created one, and writes a stopped event.
        /// </summary>
        public void UnInitialize()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                
                // Written before any host closes, so it appears even when the rest of the shutdown
                // fails.
                PelnetiaLogger.LogEvent(EventLogEntryType.Information, 1L, 
                    103L);

                // Errors are caught inside this call. The EMS step and the final event therefore
                // run even when some host failed to close.
                UnInitializeServiceEndpoints();
                
                // Null when the registry key existed at start or when Initialize never ran.
                if (emsHelper != null)
                {
                    // If this throws, the stopped event below is skipped and the failure is only
                    // logged.
                    emsHelper.Uninitialize();
                }

                // Reached only when endpoint shutdown returned and the helper, if any, stopped
                // without throwing.
                PelnetiaLogger.LogEvent(EventLogEntryType.Information, 1L,
                    102L);
            }
            catch (Exception ex)
            {
                // Logged, not rethrown, so the service's stop path continues.
                PelnetiaLogger.LogError("An error occured while un-initializing SnapDrive service", ex);
            }
            catch
            {
                // Handles thrown objects that do not derive from Exception, with a log line only.
                PelnetiaLogger.LogError("An unknown error occured while un-initializing SnapDrive service");
            }
            finally
            {
                // Closes the LogBeginFunction pair on every path.
                PelnetiaLogger.LogEndFunction();
            }
        }
        #endregion
    }
}

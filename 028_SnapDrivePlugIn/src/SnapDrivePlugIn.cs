/*
 * Exposes a host file-system plug-in as a WCF service by implementing the plug-in, core and
 * data-collection contracts, handing each supported operation to a manager class and marking the
 * rest as unsupported. Most supported calls follow one sequence: log entry, store the request in
 * thread-local storage, mark the job Running, delegate, conclude the job with the response, then
 * log exit in a finally block. Plug-in discovery reads the listen address from the static service
 * host. Service configuration also pushes optional vCenter credentials to the VMware management
 * provider. Host information and data-mining calls report failures through the result's error code
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.ServiceModel;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Core;
using SnapDrive.Pelnetia.Core.Host;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Pelnetia.ServiceProviders;
using SmcorePluginContracts;
using SnapDrive.Pelnetia.Common.Infrastructure.JobCommon;
using SnapDrive.Pelnetia.Core.Hypervisor;
using SnapManager.Rbac;

namespace SnapDrivePlugIn
{
    /// <summary>
    /// Reentrant mode lets WCF release the instance lock while a call is waiting on an outbound
    /// call, so another message can be handled on this instance during that wait.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public class SnapDrivePlugIn : ISMPlugin, ISMCoreBase, SMCoreContracts.Ems.IGetDataCollection
    {
        /// <summary>
        /// Static and public so the hosting code can assign it; DiscoverPlugin reads the endpoint
        /// address from it, and while it is null discovery falls back to localhost and port 0.
        /// </summary>
        public static ServiceHost svcHost;

        /// <summary>
        /// Reports plug-in details built from the address of the service host's first endpoint. It
        /// is one of the calls that ends job logging, and it does not store the request in
        /// thread-local storage or update a job status.
        /// </summary>
        public SmDiscoverPluginResponse DiscoverPlugin(SmDiscoverPluginRequest request)
       {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                string hostName = "localhost";
                int port = 0;
                if (svcHost != null)
                {
                    // This is the whole listen URI as a string, not just a host name, and port is
                    // taken from the same URI; First() throws if the host has no endpoints.
                    hostName = svcHost.Description.Endpoints.First().ListenUri.ToString();
                    port= svcHost.Description.Endpoints.First().ListenUri.Port;
                }
                SmDiscoverPluginResponse response = HostFileSystemDiscoveryManager.DiscoverPlugin(request, hostName, port );
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
                PelnetiaLogger.EndJobLogging();
            }
        }

        /// <summary>
        /// Every Async variant on this class throws NotSupportedException, so callers must use the
        /// synchronous methods.
        /// </summary>
        public Task<SmDiscoverPluginResponse> DiscoverPluginAsync(SmDiscoverPluginRequest request)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// There is no catch block, so an exception from discovery skips JobWrapper.Conclude and
        /// propagates to the caller; the finally block only logs the exit.
        /// </summary>
        public SmDiscoverResourcesResponse DiscoverResources(SmDiscoverResourcesRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // The request is stored per thread before any other work, presumably so the
                // job-status and manager code further down can read the current request context
                // without it being passed in.
                ThreadLocalStorage.SetSmRequestBase(request);
                JobWrapper.UpdateJobStatus(SmJobStatus.Running, SmTaskCode.DiscoverResources);

                SmDiscoverResourcesResponse response = HostFileSystemDiscoveryManager.DiscoverResources(request);
                JobWrapper.Conclude(response, SmTaskCode.DiscoverResources);
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public Task<SmDiscoverResourcesResponse> DiscoverResourcesAsync(SmDiscoverResourcesRequest request)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The service is configured first and its response is what gets concluded and returned;
        /// the vCenter step that follows swallows its own errors, so it cannot change the outcome.
        /// </summary>
        public SmConfigureServiceResponse ConfigureService(SmConfigureServiceRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ThreadLocalStorage.SetSmRequestBase(request);
                JobWrapper.UpdateJobStatus(SmJobStatus.Running, SmTaskCode.ConfigureService);

                SmConfigureServiceResponse response = ServiceManager.ConfigureService(request);
                ConfigureVCenter(request);
                JobWrapper.Conclude(response, SmTaskCode.ConfigureService);
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public Task<SmConfigureServiceResponse> ConfigureServiceAsync(SmConfigureServiceRequest request)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// CancelJob, RestartJob, GetJobStatus, Quiesce, UnQuiesce, Mount, ExecuteOperation,
        /// ConfigureRole, CanExecute and Unmount all throw NotSupportedException, so this plug-in
        /// cannot be used for any of them.
        /// </summary>
        public SmCancelJobResponse CancelJob(SmCancelJobRequest request)
        {
            throw new NotSupportedException();
        }

        public Task<SmCancelJobResponse> CancelJobAsync(SmCancelJobRequest request)
        {
            throw new NotSupportedException();
        }

        public SmRestartJobResponse RestartJob(SmRestartJobRequest request)
        {
            throw new NotSupportedException();
        }

        public Task<SmRestartJobResponse> RestartJobAsync(SmRestartJobRequest request)
        {
            throw new NotSupportedException();
        }

        public SmGetJobStatusResponse GetJobStatus(SmGetJobStatusRequest request)
        {
            throw new NotSupportedException();
        }

        public Task<SmGetJobStatusResponse> GetJobStatusAsync(SmGetJobStatusRequest request)
        {
            throw new NotSupportedException();
        }

        public SmQuiesceResponse Quiesce(SmQuiesceRequest request)
        {
            throw new NotSupportedException();
        }

        public Task<SmQuiesceResponse> QuiesceAsync(SmQuiesceRequest request)
        {
            throw new NotSupportedException();
        }

        public SmUnQuiesceResponse UnQuiesce(SmUnQuiesceRequest request)
        {
            throw new NotSupportedException();
        }

        public Task<SmUnQuiesceResponse> UnQuiesceAsync(SmUnQuiesceRequest request)
        {
            throw new NotSupportedException();
        }

        public SmMountResponse Mount(SmMountRequest request)
        {
            throw new NotSupportedException();
        }

        public Task<SmMountResponse> MountAsync(SmMountRequest request)
        {
            throw new NotSupportedException();
        }

        public SmResponse ExecuteOperation(SmRequest request)
        {
            throw new NotSupportedException();
        }
        
        public Task<SmResponse> ExecuteOperationAsync(SmRequest request)
        {
            throw new NotSupportedException();
        }

        public SMCoreContracts.SmConfigureRoleRespone ConfigureRole(SMCoreContracts.SmConfigureRoleRequest request)
        {
            throw new NotSupportedException();
        }
     
        public Task<SMCoreContracts.SmConfigureRoleRespone> ConfigureRoleAsync(SMCoreContracts.SmConfigureRoleRequest request)
        {
            throw new NotSupportedException();
        }
        
        public SmCanExecuteResponse CanExecute(SmCanExecuteRequest request)
        {
            throw new NotSupportedException();
        }

        public SmUnmountResponse Unmount(SmUnmountRequest request)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns data-mining strings and reports failure through the result's error code instead
        /// of an exception: 0 on success, -1 with the exception text on failure, and in that case
        /// DataCollectionMessages stays unset.
        /// </summary>
        public SMCoreContracts.Ems.SmGetDataCollectionResponse GetDataMiningDataCollection(SMCoreContracts.Ems.SmGetDataCollectionRequest request)
        {
            SMCoreContracts.Ems.SmGetDataCollectionResponse response = new SMCoreContracts.Ems.SmGetDataCollectionResponse();
            response.Result = new SMCoreContracts.SMResult();
            response.Result._errorCode = 0;
            
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ThreadLocalStorage.SetSmRequestBase(request);

                // Feature tracking is initialized just before the strings are read, and both calls
                // are inside the try, so either one failing produces the -1 result.
                DataMiningHelper.InitializeFeatureTracking(string.Empty);
                List<string> dataMiningmessages = DataMiningHelper.GetDataMiningStrings();
                response.DataCollectionMessages = dataMiningmessages;
            }
            catch (Exception ex)
            {
                response.Result._errorCode = -1;
                response.Result._message = string.Format("Failed to get data mining strings {0}", ex.Message);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Each restore phase selects its strategy again from BackupInfo and RestoreContext, so
        /// every phase request must carry both values; here and in Restore and PostRestore the
        /// strategy's own response is the one that is concluded.
        /// </summary>
        public SmPreRestoreResponse PreRestore(SmPreRestoreRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ThreadLocalStorage.SetSmRequestBase(request);
                JobWrapper.UpdateJobStatus(SmJobStatus.Running, SmTaskCode.PreRestore);
                
                SmPreRestoreResponse response = RestoreStrategyManager.GetRestoreStrategy(request.BackupInfo, request.RestoreContext).PreRestore(request);
               
                JobWrapper.Conclude(response, SmTaskCode.PreRestore);
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public SmRestoreResponse Restore(SmRestoreRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ThreadLocalStorage.SetSmRequestBase(request);
                JobWrapper.UpdateJobStatus(SmJobStatus.Running, SmTaskCode.Restore);

                SmRestoreResponse response = RestoreStrategyManager.GetRestoreStrategy(request.BackupInfo, request.RestoreContext).Restore(request);

                JobWrapper.Conclude(response, SmTaskCode.Restore);
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Of the three restore phases, only this last one ends job logging.
        /// </summary>
        public SmPostRestoreResponse PostRestore(SmPostRestoreRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ThreadLocalStorage.SetSmRequestBase(request);
                JobWrapper.UpdateJobStatus(SmJobStatus.Running, SmTaskCode.PostRestore);

                SmPostRestoreResponse response = RestoreStrategyManager.GetRestoreStrategy(request.BackupInfo, request.RestoreContext).PostRestore(request);

                JobWrapper.Conclude(response, SmTaskCode.PostRestore);
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
                PelnetiaLogger.EndJobLogging();
            }
        }

        /// <summary>
        /// Clone ends job logging, but DeleteClone does not; PostDeleteClone, which follows it,
        /// does.
        /// </summary>
        public SmCreateCloneResponse Clone(SmCreateCloneRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ThreadLocalStorage.SetSmRequestBase(request);
                JobWrapper.UpdateJobStatus(SmJobStatus.Running, SmTaskCode.Clone);

                SmCreateCloneResponse response = CloneManager.Clone(request);
                JobWrapper.Conclude(response, SmTaskCode.Clone);
                return response;

            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
                PelnetiaLogger.EndJobLogging();
            }
        }
        
        public SmDeleteCloneResponse DeleteClone(SmDeleteCloneRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ThreadLocalStorage.SetSmRequestBase(request);
                JobWrapper.UpdateJobStatus(SmJobStatus.Running, SmTaskCode.DeleteClone);

                SmDeleteCloneResponse response = CloneManager.DeleteClone(request);
                JobWrapper.Conclude(response, SmTaskCode.DeleteClone);
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public SmDeleteCloneResponse PostDeleteClone(SmDeleteCloneRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ThreadLocalStorage.SetSmRequestBase(request);
                JobWrapper.UpdateJobStatus(SmJobStatus.Running, SmTaskCode.PostDeleteClone);

                SmDeleteCloneResponse response = CloneManager.PostDeleteClone(request);
                JobWrapper.Conclude(response, SmTaskCode.PostDeleteClone);

                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
                PelnetiaLogger.EndJobLogging();
            }
        }

        /// <summary>
        /// Builds a single-host description of this machine: name, OS major and minor version,
        /// VMware detection, BIOS UUID, and the iSCSI and FCP initiators.
        /// </summary>
        public SmGetHostInfoResponse GetHostInfo(SmGetHostInfoRequest request)
        {
            SmGetHostInfoResponse response = new SmGetHostInfoResponse();
            // This line sits outside the try, so it requires the response constructor to have
            // created Result; otherwise it throws straight to the caller.
            response.Result._errorCode = 0;

            try
            {
                PelnetiaLogger.LogBeginFunction();
                
                SmHost host = new SmHost();
                // The host is added to the list before its fields are filled in. If a later step
                // fails, the returned response still contains the partly filled host.
                response.HostInfo.Hosts.Add(host);
                host.Name = System.Environment.MachineName;

                OperatingSystem osInfo = Environment.OSVersion;
                host.OsInfo.MajorVersion = (uint)osInfo.Version.Major;
                host.OsInfo.MinorVersion = (uint)osInfo.Version.Minor;

                // Gets either the VMware hypervisor type or an empty string; no other hypervisor
                // is detected here.
                host.HypervisorType = WmiHelper.IsVmwareModel() ? HypervisorTypes.vmware : string.Empty;
                host.HostBIOSID = WmiHelper.GetVMWareGuestBIOSUUID();
                
                // Each discovery block below has its own try/catch, so a failure in one does not
                // stop the other. If both fail, the FCP message replaces the iSCSI message and the
                // error code stays at -1.
                host.HostInitiators = new List<InitiatorInfo>();

                // iSCSI initiator
                try
                {
                    SDGetiSCSIInitiatorRequest iScsiDiscoveryRequest = new SDGetiSCSIInitiatorRequest(Environment.MachineName);
                    SDGetiSCSIInitiatorResponse iScsiDiscoveryResponse = ServiceProviderFactory.IscsiMgmtProvider.SDGetiSCSIInitiator(iScsiDiscoveryRequest);

                    // A null response or null session list is treated as having no initiators, and
                    // each session adds one iSCSI entry named by its initiator name.
                    if (iScsiDiscoveryResponse != null && iScsiDiscoveryResponse.iSCSIInitiatorSessions != null && iScsiDiscoveryResponse.iSCSIInitiatorSessions.Count() > 0)
                    {
                        foreach (var session in iScsiDiscoveryResponse.iSCSIInitiatorSessions)
                        {
                            InitiatorInfo initInfo = new InitiatorInfo();
                            initInfo.Initiator = session.InitiatorName;
                            initInfo.Protocol = IgroupProtocolEnum.iscsi;
                            host.HostInitiators.Add(initInfo);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The error is recorded and GetHostInfo keeps going, so the caller gets any
                    // FCP initiators together with an error code of -1.
                    response.Result._errorCode = -1;
                    response.Result._message = string.Format("Failed to discover iSCSI initiators {0}", ex.Message);
                }

                // FCP initiator
                try
                {
                    SDGetFCPInitiatorRequest fcpDiscoveryRequest = new SDGetFCPInitiatorRequest(Environment.MachineName);
                    SDGetFCPInitiatorResponse fcpDiscoveryResponse = ServiceProviderFactory.FcpMgmtProvider.SDGetFCPInitiator(fcpDiscoveryRequest);
                    // Each HBA port adds one FCP entry named by its port WWN, so a host with two
                    // ports adds two entries.
                    if (fcpDiscoveryResponse != null && fcpDiscoveryResponse.FCFibrePortHBAAttributes != null && fcpDiscoveryResponse.FCFibrePortHBAAttributes.Count() > 0)
                    {
                        foreach (var fcpInitiator in fcpDiscoveryResponse.FCFibrePortHBAAttributes)
                        {
                            InitiatorInfo initInfo = new InitiatorInfo();
                            initInfo.Initiator = fcpInitiator.FCHBAPortAttributes.PortWWN;
                            initInfo.Protocol = IgroupProtocolEnum.fcp;
                            host.HostInitiators.Add(initInfo);

                            PelnetiaLogger.LogTrace(string.Format("FCP initiator: {0}", initInfo.Initiator));
                        }
                    }
                }
                catch (Exception ex)
                {
                    response.Result._errorCode = -1;
                    response.Result._message = string.Format("Failed to discover FCP initiators {0}", ex.Message);
                }
                // Success and the partial-failure cases both return here; the outer catch only
                // handles exceptions thrown outside the two initiator blocks, such as from the WMI
                // lookups.
                return response;
            }
            catch (Exception e)
            {
                response.Result._errorCode = -1;
                response.Result._message = string.Format("Failed to discover host information {0}", e.Message);
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// configure Vcenter username,passphrase and url from the service configuration request
        /// </summary>
        /// <param name="request"></param>
        private void ConfigureVCenter(SMCoreContracts.SmConfigureServiceRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                /*find username in request*/
                SMCoreContracts.SmKeyValue vcUserNm = request.Properties.Data.Find(keyval => string.Equals(keyval.Key, "VCENTER_USERNAME", StringComparison.OrdinalIgnoreCase));
                // Each of the three keys is looked up case-insensitively and the first matching
                // entry is used. If any key is missing, the method logs and returns without
                // configuring anything; for example, a request with username and URL but no
                // passphrase configures nothing.
                if (vcUserNm == null) 
                {
                    PelnetiaLogger.LogInfo(string.Format("No vcenter username, returning"));
                    return;
                }
                PelnetiaLogger.LogInfo(string.Format("vcenterUserNm  {0} : {1}" ,vcUserNm.Key,vcUserNm.Value));
                /*find passphrase in request*/
                SMCoreContracts.SmKeyValue vcPassphrase = request.Properties.Data.Find(keyval => string.Equals(keyval.Key, "VCENTER_PASSPHRASE", StringComparison.OrdinalIgnoreCase));
                if (vcPassphrase == null) 
                {
                    PelnetiaLogger.LogInfo(string.Format("No vcenter passphrase, returning "));
                    return;
                }
                /*find uri in request*/
                SMCoreContracts.SmKeyValue vcURL = request.Properties.Data.Find(keyval => string.Equals(keyval.Key, "VCENTER_URL", StringComparison.OrdinalIgnoreCase));
                if (vcURL == null) 
                {
                    PelnetiaLogger.LogInfo(string.Format("No vcenter URL, returning "));
                    return;
                
                }   
                /*configuration*/
                if (vcUserNm != null && vcPassphrase != null && vcURL != null) 
                {
                        ConfigureVCenterCredential(vcURL.Value,vcUserNm.Value,vcPassphrase.Value);
                }
            }
            catch (Exception ex) 
            {
                // The exception is logged and not rethrown, so ConfigureService still concludes
                // and returns the service response.
                PelnetiaLogger.LogError(string.Format("Failed to configuring vsphere credentials."), ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        
        /// <summary>
        /// configure Vcenter username,passphrase and url
        /// </summary>
        /// <param name="vcURL"></param>
        /// <param name="username"></param>
        /// <param name="passphrase"></param>
        private void ConfigureVCenterCredential(string vcURL,string username, string passphrase)
        {
            // Sends a vSphere configuration request to the VMware management provider, built from
            // the URL, the username as received and the value SmEncryption.Decrypt returns for the
            // username and passphrase.
            PelnetiaLogger.LogBeginFunction();
            try
            {
                string decryptedUserNm;
                /*Password decryption*/
                decryptedUserNm = SmEncryption.Decrypt(username, passphrase); 
                /*api call and request settings prep*/
                SMCoreContracts.SetVsphereConfigSettingRequest request = new SMCoreContracts.SetVsphereConfigSettingRequest(vcURL,username,decryptedUserNm);
                /*api call for credential setting*/
                SMCoreContracts.SetVsphereConfigSettingResponse response = HypervisorServiceProviderFactory.GetVMwareMgmtSvcProvider().SetVsphereConfigSetting(request);
                // Either a missing result or a nonzero SDError counts as failure; the message is
                // appended only if a result exists. Nothing is returned or thrown, so the caller
                // learns of a failure only from the log.
                if (response.Result == null || response.Result.SDError != 0)
                {
                    string message = response.Result == null ? string.Empty : response.Result.Message;
                    PelnetiaLogger.LogError(string.Format("Failed to configure vsphere credentials" + message));
                }
            }
            catch (Exception ex)
            {
                // Exceptions from decryption, from creating the provider or from the call itself,
                // including a null response, are logged here and swallowed.
                PelnetiaLogger.LogError(string.Format("Exception configuuring vsphere credential"), ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        
        /// <summary>
        /// Entry point for the data-collection contract; it hands the work to
        /// GetDataMiningDataCollection and returns that method's response.
        /// </summary>
        public SMCoreContracts.Ems.SmGetDataCollectionResponse GetDataCollection(SMCoreContracts.Ems.SmGetDataCollectionRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            SMCoreContracts.Ems.SmGetDataCollectionResponse response = new SMCoreContracts.Ems.SmGetDataCollectionResponse();
            response.MessageHeader = string.Empty;
            response.Result = new SMCoreContracts.SMResult();
            try
            {
                response = GetDataMiningDataCollection(request);
            }
            catch (Exception ex)
            {

                PelnetiaLogger.LogError(string.Format("Exception get data mining response"), ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }
    }
}

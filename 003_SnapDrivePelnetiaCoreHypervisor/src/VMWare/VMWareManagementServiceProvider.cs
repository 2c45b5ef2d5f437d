/*
 * Serves the VMWareManagement contract: it stores, reads and removes vSphere/ESX credentials,
 * lists VMFS datastores (optionally only those shared with other cluster nodes), and maps, unmaps
 * or rescans raw device mappings through a disk provisioning strategy. Each method builds its own
 * response, checks the request and logs begin and end. It reports failure as a numeric code and
 * message on response.Result instead of throwing, and a caught exception becomes a
 * PelnetiaException stored as that Result. The credential methods work on SdHostInfo.EsxHost or a
 * new CEsxServer and update shared SdHostInfo state, while the datastore and RDM methods first
 * require SdHostInfo.IsGuestBasedOnEsx().
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELNETIA = SnapDrive.Pelnetia.Core.Hypervisor.VMWare;
using SnapDrive.Pelnetia.Common.Logging;
using SMCoreContracts;
using VirtualizationAPI;
using SnapDrive.Pelnetia.Common.Infrastructure;
using System.Net.NetworkInformation;
using SnapDrive.Pelnetia.Common.Infrastructure.ClusterManagement;
using SnapDrive.Resources;
using SDVirtualAPI = SnapDrive.Pelnetia.Core.Hypervisor.VMWare;
using SnapDrive.Pelnetia.Common;
using NFS=SnapDrive.Pelnetia.Core.Hypervisor.VMWare;
using SnapDrive.Pelnetia.Core.Storage;


namespace SnapDrive.Pelnetia.Core.Hypervisor.VMWare
{
    /// <summary>
    /// VMWare management service provider
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class VMWareManagementServiceProvider : VMWareManagement
    {
        /// <summary>
        /// Codes written to Result.SDError: 101 marks a missing or rejected request or credential,
        /// and 102 marks a failed operation and every caught exception. 103 is used only by
        /// RemoveVsphereConfigSetting, when the API status is neither success nor
        /// VIR_API_STATUS.eError. Zero means success.
        /// </summary>
        private const int InvalidRequestError = 101;
        private const int OperationFailedError = 102;
        private const int ResourcesInUseError = 103;

        /// <summary>
        /// Set the vSphere / ESX credentials
        /// </summary>
        /// <param name="request">vSphere / ESX credentials</param>
        /// <returns>Set response</returns>
        public SetVsphereConfigSettingResponse SetVsphereConfigSetting(SetVsphereConfigSettingRequest request)
        {
            // Validates and stores new credentials, but skips the work when ESX settings are
            // already enabled and the supplied name, user and password match what is stored. Every
            // return inside the try still passes through the finally block, so LogEndFunction runs
            // on each path.
            SetVsphereConfigSettingResponse response = new SetVsphereConfigSettingResponse();
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Only the server name and user name must be non-empty; a null or empty password
                // passes this check and is sent on to validation.
                if (request == null || string.IsNullOrEmpty(request.VsphereOrEsxName) || string.IsNullOrEmpty(request.UserName))
                {
                    response.Result.SDError = InvalidRequestError;
                    response.Result.Message = "Invalid response specified for Vsphere/ESX settings";
                    return response;
                }

                PelnetiaLogger.LogTrace("Retrieving existing configuration..");
                IVirtualServer server;
                // A shared SdHostInfo.EsxHost is used when present; otherwise a new CEsxServer
                // serves this call only and is not stored back into SdHostInfo.
                if (SdHostInfo.EsxHost != null)
                {
                    server = SdHostInfo.EsxHost;
                }
                else
                {
                    server = new CEsxServer();
                }

                EsxServerUserCredentials credentials;
                // When the stored credentials cannot be read, isSameCredentials stays false and
                // the request always goes on to validation.
                VIR_API_STATUS result = server.GetUserCredentials(out credentials);

                bool isSameCredentials = false;

                if (result == VIR_API_STATUS.eSuccess)
                {                    
                    string serverName = request.VsphereOrEsxName;
                    int sdkSuffixIndex = request.VsphereOrEsxName.IndexOf(":443/sdk");
                    if (request.VsphereOrEsxName.IndexOf("//") > 0 && sdkSuffixIndex > 0) 
                    {
                        serverName = request.VsphereOrEsxName.Substring(0, sdkSuffixIndex);
                    }

                    // Server and user names are compared case-insensitively through ToLower, while
                    // the password must match exactly with an ordinal, case-sensitive comparison.
                    if (!string.IsNullOrEmpty(serverName) && serverName.ToLower() == credentials.url.ToLower() &&
                        request.UserName.ToLower() == credentials.userName.ToLower() && string.Equals(request.Password, credentials.Password, StringComparison.Ordinal))
                    {
                        PelnetiaLogger.LogTrace("Credentials remain the same");
                        isSameCredentials = true;
                    }
                }

                // The early return needs both conditions: when ESX settings are not yet enabled,
                // even identical credentials are validated and stored again.
                bool isUpgrade = RegistryManager.IsESXSettingsEnabled();

                
                if(isUpgrade == true)
                {
                    if (isSameCredentials == true) //previous configure is old and same as new information input
                    {
                        PelnetiaLogger.LogTrace("Credentials not changed");
                        return response;
                    }
                }

                PelnetiaLogger.LogTrace("validating..");
                // The full name from the request, suffix included, is what gets validated and
                // stored; the trimmed serverName is used only for the comparison above.
                result = server.ValidateVSCredentials(request.VsphereOrEsxName, request.UserName, request.Password);
                if (result == VIR_API_STATUS.eSuccess)
                {
                    PelnetiaLogger.LogTrace("storing..");
                    // Credentials are written under the given registry path; the last argument is
                    // true only when IsESXSettingsEnabled returned false.
                    result = server.StoreUserCredentials("System\\CurrentControlSet\\Services\\SCWPluginService\\Parameters\\VMwareESX", request.VsphereOrEsxName, request.UserName, request.Password, isUpgrade == false);
                    if (result == VIR_API_STATUS.eSuccess)
                    {
                        PelnetiaLogger.LogTrace("configuration-done");

                        // Only a successful store marks this host as an ESX guest and sets
                        // Initialized. A failed validation or store leaves SdHostInfo untouched
                        // and returns code 101.
                        SdHostInfo.SetHostType(HostType.guest);
                        SdHostInfo.SetHypervisorType(HyperVisorType.esx);
                        SdHostInfo.Initialized = true;
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace("configuration failed");
                        response.Result.SDError = InvalidRequestError;
                        response.Result.Message = "Failed to configure Vsphere/ESX credentials";
                    }
                }
                else
                {
                    PelnetiaLogger.LogTrace("validation failed");
                    response.Result.SDError = InvalidRequestError;
                    response.Result.Message = "Failed to validate Vsphere/ESX credentials";
                }
            }

            catch (Exception ex)
            {
                // Any exception replaces response.Result with the wrapping PelnetiaException
                // carrying code 102, which drops any message set earlier in the call.
                PelnetiaException exception = new PelnetiaException("Failed to configure vSphere / ESX credentials", ex);
                response.Result = exception;
                response.Result.SDError = OperationFailedError;
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Get the vSphere / ESX credentials
        /// </summary>
        /// <param name="request">Requesting hostname</param>
        /// <returns>vSphere / ESX credentials</returns>
        public GetVsphereConfigSettingResponse GetVsphereConfigSetting(GetVsphereConfigSettingRequest request)
        {
            // Returns the stored server URL and user name; the password is never copied into the
            // response.
            GetVsphereConfigSettingResponse response = new GetVsphereConfigSettingResponse();
            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (request == null)
                {
                    response.Result.SDError = InvalidRequestError;
                    response.Result.Message = "Invalid request specified for Vsphere/ESX settings";
                    return response;
                }

                PelnetiaLogger.LogTrace("Retrieving existing configuration..");
                IVirtualServer server;
                if (SdHostInfo.EsxHost != null)
                {
                    server = SdHostInfo.EsxHost;
                }
                else
                {
                    server = new CEsxServer();
                }

                PelnetiaLogger.LogTrace("Retrieving existing configuration..");
                EsxServerUserCredentials credentials;
                // If the credentials cannot be read, the failure is only logged: the response
                // returns without VsphereOrEsxInfo, and this method sets no error code on it.
                VIR_API_STATUS result = server.GetUserCredentials(out credentials);
                if (result == VIR_API_STATUS.eSuccess)
                {
                    response.VsphereOrEsxInfo = new VsphereOrEsxInfo();
                    response.VsphereOrEsxInfo.VsphereOrEsxName = credentials.url;
                    response.VsphereOrEsxInfo.UserName = credentials.userName;                   
                    // A fresh SDMessage with code 0 replaces whatever Result the response was
                    // built with.
                    response.Result = new SDMessage();
                    response.Result.SDError = 0;

                    // Reading stored credentials also marks the host as an ESX guest, but only
                    // when SdHostInfo is not yet initialized, so host and hypervisor types set
                    // earlier are kept.
                    if (!SdHostInfo.Initialized)
                    {
                        SdHostInfo.SetHostType(HostType.guest);
                        SdHostInfo.SetHypervisorType(HyperVisorType.esx);
                        SdHostInfo.Initialized = true;
                    }
                }
                else
                {
                    PelnetiaLogger.LogError("Failed to get Vsphere connection setting(s) from the configuration.");
                }
            }
            catch (Exception ex)
            {
                PelnetiaException exception = new PelnetiaException("Failed to get vSphere / ESX credentials", ex);
                response.Result = exception;
                response.Result.SDError = OperationFailedError;
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Remove the vSphere / ESX credentials
        /// </summary>
        /// <param name="request">Requesting hostname</param>
        /// <returns>Remove response</returns>
        public RemoveVsphereConfigSettingResponse RemoveVsphereConfigSetting(RemoveVsphereConfigSettingRequest request)
        {
            // Deletes the stored credentials only after confirming they can be read; a failure at
            // either step is turned into a code taken from the API status.
            RemoveVsphereConfigSettingResponse response = new RemoveVsphereConfigSettingResponse();
            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (request == null)
                {
                    response.Result.SDError = InvalidRequestError;
                    response.Result.Message = "Invalid request specified for Vsphere/ESX settings";
                    return response;
                }

                PelnetiaLogger.LogTrace("Retrieving existing configuration..");
                IVirtualServer server;
                if (SdHostInfo.EsxHost != null)
                {
                    server = SdHostInfo.EsxHost;
                }
                else
                {
                    server = new CEsxServer();
                }

                EsxServerUserCredentials credentials;
                VIR_API_STATUS result = server.GetUserCredentials(out credentials);
                if (result == VIR_API_STATUS.eSuccess)
                {
                    PelnetiaLogger.LogTrace("Removing existing credentials..");
                    result = server.DeleteVSCredentials();

                    if (result == VIR_API_STATUS.eSuccess)
                    {
                        response.Result = new SDMessage();
                        response.Result.SDError = 0;
                        // After a delete the hypervisor type becomes unknown, while Initialized
                        // stays true and the host type is not changed.
                        SdHostInfo.SetHypervisorType(HyperVisorType.unknown);
                        SdHostInfo.Initialized = true;
                    }
                    else
                    {
                        response.Result = new SDMessage();
                        response.Result.Message = SDResources.DELETESD_VSPHERE_ERROR;
                        // VIR_API_STATUS.eError maps to 102; any other non-success status maps to
                        // 103.
                        response.Result.SDError = result == VIR_API_STATUS.eError ? OperationFailedError : ResourcesInUseError;
                    }
                }
                else
                {
                    response.Result = new SDMessage();
                    // The same status mapping applies when reading the credentials fails, with the
                    // read message from SDResources instead of the delete message.
                    response.Result.Message = SDResources.GETSD_VSPHERE_ERROR;
                    response.Result.SDError = result == VIR_API_STATUS.eError ? OperationFailedError : ResourcesInUseError;
                }
            }
            catch (Exception ex)
            {
                PelnetiaException exception = new PelnetiaException("Failed to remove vSphere / ESX credentials", ex);
                response.Result = exception;
                response.Result.SDError = OperationFailedError;
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Get the available data stores
        /// </summary>
        /// <param name="request">Requesting hostname</param>
        /// <returns>List of available data stores</returns>
        public GetDatastoreResponse GetDatastores(GetDatastoreRequest request)
        {
            // Lists this host's datastores first. Then, on a cluster with SharedDatastoreOnly set,
            // it compares their URLs with each other node's datastores and returns only those
            // marked shared. Without a cluster the flag has no effect, and every local datastore
            // is returned.
            GetDatastoreResponse response = new GetDatastoreResponse();
            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (request == null)
                {
                    response.Result.SDError = InvalidRequestError;
                    response.Result.Message = "Invalid response specified for enumerating data stores";
                    return response;
                }

                // The datastore queries below go through SdHostInfo.EsxHost and are reached only
                // after this guest check passes.
                if (!SdHostInfo.IsGuestBasedOnEsx())
                {
                    response.Result.Message = "Error: Data stores can be enumerated only on guest Operating systems based on Esx";
                    response.Result.SDError = InvalidRequestError;
                    PelnetiaLogger.LogError(response.Result.Message);
                    return response;
                }
                
                // serverName stays null for the local enumeration; the cluster loop below passes a
                // member's name in its place.
                string serverName = null;
                uint vmfsDataStoreCount = 0;
                VIR_API_STATUS result = SdHostInfo.EsxHost.GetNumberOfVmfsDataStores(serverName, out vmfsDataStoreCount);
                // Only VIR_API_STATUS.eError stops here; any other non-success status is treated as
                // success and the count is used as it stands.
                if (result == VIR_API_STATUS.eError)
                {
                    response.Result.Message = "Failed to enumerate data stores";
                    response.Result.SDError = OperationFailedError;
                    PelnetiaLogger.LogError(response.Result.Message);
                    return response;
                }

                List<v_vs_DataStores> retrievedDatastores = new List<v_vs_DataStores>();
                // Datastores are fetched by index from 0 to count minus one. A failed index does
                // not stop the loop: each such index appends the failure text again and sets 102,
                // so the response can carry both datastores and an error code.
                for (int index = 0; index < vmfsDataStoreCount; index++)
                {
                    v_vs_DataStores vmfsDataStore = new v_vs_DataStores();
                    result = SdHostInfo.EsxHost.GetVSDataStores(index, out vmfsDataStore, serverName);
                    if (result == VIR_API_STATUS.eError)
                    {
                        response.Result.Message += "Failed to enumerate data store";
                        response.Result.SDError = OperationFailedError;
                    }
                    else
                    {
                        retrievedDatastores.Add(vmfsDataStore);
                    }
                }

                ClusterWrapper clusterManagement = new ClusterWrapper();
                String activeNodeName = string.Empty;
                List<string> retrievedClusterMembers = new List<string>();
                // IsClusterSystem reports whether this machine is in a cluster and fills in the
                // member names used below.
                bool clusterIsPresent = clusterManagement.IsClusterSystem(out activeNodeName, out retrievedClusterMembers);

                // On a clustered host with SharedDatastoreOnly false, or on any non-cluster host,
                // control skips to the final conversion and every local datastore is returned.
                if (clusterIsPresent && request.SharedDatastoreOnly)                
                {
                    string currentNodeName = Environment.MachineName;
                    foreach (var clusterNodeMember in retrievedClusterMembers)
                    {
                        List<v_vs_DataStores> retrievedDatastoresFromClusterMember = new List<v_vs_DataStores>();
                        // The local node is skipped by a case-insensitive name match, so a member
                        // listed in other case is still treated as this node.
                        if (!currentNodeName.Equals(clusterNodeMember, StringComparison.OrdinalIgnoreCase))
                        {
                            // vmfsDataStoreCount is reused for the member's count. An eError here
                            // aborts the whole call with 102 and no Datastores, even though local
                            // datastores were already found.
                            result = SdHostInfo.EsxHost.GetNumberOfVmfsDataStores(clusterNodeMember, out vmfsDataStoreCount);
                            if (result == VIR_API_STATUS.eError)
                            {
                                response.Result.Message = "Failed to enumerate data stores";
                                response.Result.SDError = OperationFailedError;
                                PelnetiaLogger.LogError(response.Result.Message);
                                return response;
                            }

                            
                            for (int index = 0; index < vmfsDataStoreCount; index++)
                            {
                                v_vs_DataStores vmfsDataStore = new v_vs_DataStores();
                                result = SdHostInfo.EsxHost.GetVSDataStores(index, out vmfsDataStore, clusterNodeMember);
                                if (result == VIR_API_STATUS.eError)
                                {
                                    response.Result.Message += "Failed to enumerate data store";
                                    response.Result.SDError = OperationFailedError;
                                }
                                else
                                {
                                    retrievedDatastoresFromClusterMember.Add(vmfsDataStore);
                                }
                            }
                            // Member datastores are matched to local ones by exact, case-sensitive
                            // URL equality.
                            IEnumerable<string> clusterNodeMemberUrlList = retrievedDatastoresFromClusterMember.Select(dataStore => dataStore.strDsUrl);
                            // A local datastore is flagged as soon as any other node has the same
                            // URL, so flags add up across members. With local A, B, C and a member
                            // holding B, C, D, only B and C are flagged. A flag is never cleared
                            // here.
                            for (int index = 0; index < retrievedDatastores.Count; index++)
                            {
                                v_vs_DataStores vmfsDataStore = retrievedDatastores.ElementAt(index);
                                if (clusterNodeMemberUrlList.Contains(vmfsDataStore.strDsUrl))
                                {
                                    vmfsDataStore.bTypeShared = true;
                                }
                            }
                        }
                    }
                    // Only entries whose bTypeShared is true are converted and returned. If the
                    // member list holds only this node, this loop flags nothing.
                    response.Datastores = retrievedDatastores.Where(dataStore => dataStore.bTypeShared).Select(dataStore => (VMWareHelper.ConvertToDataStore(dataStore))).ToList<SMCoreContracts.Datastore>();
                    return response;
                }
                
                // On the unfiltered path, all local datastores that were fetched are converted
                // with ConvertToDataStore, even when some indexes failed above.
                response.Datastores = retrievedDatastores.Select(dataStore => (VMWareHelper.ConvertToDataStore(dataStore))).ToList<SMCoreContracts.Datastore>();
            }
            catch (Exception ex)
            {
                PelnetiaException exception = new PelnetiaException("Failed to enumerate datastore.", ex);
                response.Result = exception;
                response.Result.SDError = OperationFailedError;
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        /// <summary>
        /// Map RDM on Guest OS on ESX
        /// </summary>
        /// <param name="request">Request containing virtual disk details to be mapped</param>
        /// <returns>Response with status of the MapVituralDisk operation</returns>
        public MapVirtualDiskResponse MapVirtualDisk(MapVirtualDiskRequest request)
        {
            // Result starts as a new SDMessage with code 0, so a request that passes every step
            // returns that success message unchanged.
            MapVirtualDiskResponse response = new MapVirtualDiskResponse();
            response.Result = new SDMessage();
            response.Result.SDError = 0;
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // The request, its storage parameters and its LUN are all required; if any one is
                // missing, 101 is returned.
                if (request == null || request.param == null || request.lun == null)
                {
                    response.Result.SDError = InvalidRequestError;
                    response.Result.Message = "Invalid request parameter specified for mapping virtual disks";
                    return response;
                }

                if (!SdHostInfo.IsGuestBasedOnEsx())
                {
                    response.Result.Message = "Error: RDM can only be mapped on Guest Operating systems based on Esx";
                    response.Result.SDError = InvalidRequestError;
                    PelnetiaLogger.LogError(response.Result.Message);
                    return response;
                }

                StorageCreateParams param = request.param;

                if (param != null)
                {
                    // Logs RawDeviceMapping, or false when it has no value.
                    PelnetiaLogger.LogTrace(string.Format("param.RawDeviceMapping: '{0}'", param.RawDeviceMapping.HasValue ? param.RawDeviceMapping : false));
                }

                LunBaseType luns = request.lun;                

                List<string> hostNames = new List<string>();
                // The mapping targets only the local machine, named by Environment.MachineName.
                hostNames.Add(Environment.MachineName);

                var result = new SMCoreContracts.SDProvisionCreateStorageResponse();

                // The strategy is chosen from the request's storage parameters, unlike unmap and
                // rescan, which always ask for the VMware RDM strategy.
                var strategy = DiskProvisioningStrategyManger.GetStrategy(param);
                if (strategy != null)
                {
                    // The strategy reports its outcome in result; a nonzero result.Message.SDError
                    // is copied into the response together with the generic "Map RDM failed"
                    // message.
                    strategy.MapVirtualDisk(hostNames, param, luns, result);
                    if (result.Message.SDError != 0)
                    {
                        string message = "Map RDM failed";
                        PelnetiaLogger.LogError(message);
                        response.Result.Message = message;
                        response.Result.SDError = result.Message.SDError;
                        return response;
                    }
                }
                else
                {
                    // A missing strategy is thrown here and caught below, so it reaches the caller
                    // as code 102 wrapped as "Failed to map RDM.".
                    throw new PelnetiaException("Failed to get disk provisioning strategy.");
                }
            }
            catch (Exception ex)
            {
                PelnetiaException exception = new PelnetiaException("Failed to map RDM.", ex);
                response.Result = exception;
                response.Result.SDError = OperationFailedError;
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Unmap RDM on Guest OS on ESX
        /// </summary>
        /// <param name="request">Request containing virtual disk details to be unmapped</param>
        /// <returns>Response with status of the UnmapVituralDisk operation</returns>
        public UnmapVirtualDiskResponse UnmapVirtualDisk(UnmapVirtualDiskRequest request)
        {
            // Deletes the RDM for the given file system, LUN path and storage system on this
            // machine. The request and all three of those fields must be present, or 101 is
            // returned.
            UnmapVirtualDiskResponse response = new UnmapVirtualDiskResponse();
            response.Result = new SDMessage();
            response.Result.SDError = 0;
            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (request == null || request.fileSystem == null || request.lunPath == null || request.storageSystem == null)
                {
                    response.Result.SDError = InvalidRequestError;
                    response.Result.Message = "Invalid request parameter specified for unmapping virtual disk";
                    return response;
                }

                if (!SdHostInfo.IsGuestBasedOnEsx())
                {
                    response.Result.Message = "Error: RDM can only be unmapped on Guest Operating systems based on Esx";
                    response.Result.SDError = InvalidRequestError;
                    PelnetiaLogger.LogError(response.Result.Message);
                    return response;
                }

                List<string> hostNames = new List<string>();
                hostNames.Add(Environment.MachineName);

                // The VMware RDM strategy is always requested, whatever the request holds.
                var strategy = DiskProvisioningStrategyManger.GetStrategy(SMCoreContracts.Virtualization.SDVirtualResourceType.SDVmwareRDM);
                if (strategy != null)
                {
                    // Because delete failures are caught here, the outer handler only sees other
                    // exceptions, such as a missing strategy; both paths give code 102 with the
                    // same message.
                    try
                    {
                        // An error from the delete is logged and reported in the response.
                        strategy.DeleteVirtualDisk(hostNames, request.fileSystem, request.lunPath, request.storageSystem);
                    }
                    catch (Exception ex)
                    {
                        PelnetiaLogger.LogError(ex.Message);
                        response.Result = new PelnetiaException("Failed to unmap RDM.", ex);
                        response.Result.SDError = OperationFailedError;
                    }
                }
                else
                {
                    throw new PelnetiaException("Failed to get disk provisioning strategy.");
                }

            }
            catch (Exception ex)
            {
                PelnetiaException exception = new PelnetiaException("Failed to unmap RDM.", ex);
                response.Result = exception;
                response.Result.SDError = OperationFailedError;
                return response;
           }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Rescan the host system for changes to its LUNs.
        /// </summary>
        /// <param name="request">Request</param>
        /// <returns>Response</returns>
        public RescanHypervisorResponse RescanHypervisor(RescanHypervisorRequest request)
        {
            // Asks the RDM strategy to rescan this machine's host for LUN changes. Success is
            // reported unless the request is missing, the host is not an ESX guest, no strategy is
            // found or RescanHypervisor throws.
            RescanHypervisorResponse response = new RescanHypervisorResponse();
            response.Result = new SDMessage();
            response.Result.SDError = 0;
            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (request == null)
                {
                    response.Result.SDError = InvalidRequestError;
                    response.Result.Message = "Invalid request parameter specified for rescanning hypervisor";
                    return response;
                }

                if (!SdHostInfo.IsGuestBasedOnEsx())
                {
                    response.Result.Message = "Error: RDM can only be rescanned on Guest Operating systems based on Esx";
                    response.Result.SDError = InvalidRequestError;
                    PelnetiaLogger.LogError(response.Result.Message);
                    return response;
                }

                List<string> hostNames = new List<string>();
                hostNames.Add(Environment.MachineName);

                var strategy = DiskProvisioningStrategyManger.GetStrategy( SMCoreContracts.Virtualization.SDVirtualResourceType.SDVmwareRDM);
                if (strategy != null)
                {
                    // Nothing returned from RescanHypervisor is checked; only an exception changes
                    // the response, turning it into code 102.
                    strategy.RescanHypervisor(hostNames);
                }
                else
                {
                    throw new PelnetiaException("Failed to get disk provisioning strategy.");
                }

            }
            catch (Exception ex)
            {
                PelnetiaException exception = new PelnetiaException("Failed to rescan hypervisor.", ex);
                response.Result = exception;
                response.Result.SDError = OperationFailedError;
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }
    }



}

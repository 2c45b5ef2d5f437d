/*
 * Builds and tears down the SAN side of a snapshot connect for a filesystem resource.
 * UpdateCloneResource picks the clone's mount name and rewrites the source LUN path for the clone
 * volume and storage system, storing both on the ResourceCloneInfo. CreateResource reads those two
 * values, so it must run after UpdateCloneResource. It then picks an igroup from those of the
 * source LUN, copies the source partition style, and asks DiskProvisioningManager to create and
 * mount the clone. RemoveResource unmounts a clone by its filesystem name. Failures are handled
 * differently in each method: the first rethrows, the second returns null, and the third returns
 * the provisioning message.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using SnapDrive.Resources;
using SnapDrive.Pelnetia.Common.Logging;
using SMCoreContracts;
using SnapDrive.Pelnetia.Core.Host;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using System.Security;
using System.Security.Permissions;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// SAN implementation of snap connect
    /// </summary>   
    public class SANSnapConnectStrategy : ISnapConnectStrategy
    {
        /// <summary>
        /// Updates the cloned resource
        /// </summary>
        /// <param name="cloneInfo"></param>
        /// <param name="cloneVolumeInfo"></param>
        /// <param name="request"></param>
        public void UpdateCloneResource(ResourceCloneInfo cloneInfo, CloneVolumeInfo cloneVolumeInfo, SDSnapshotConnectRequest1 request)
        {
            // Any exception here is logged and rethrown, so callers can rely on NewResource
            // and NewStorageSystemLUN being set when this returns normally.
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // The original must be an SDFilesystem. Only the clone's ResourceName is replaced
                // below, and the original's fields are used later for paths and flags.
                SDFilesystem originalResource = cloneInfo.OriginalResource as SDFilesystem;
                var cloneResource = originalResource.Clone() as SDFilesystem;
                
                //Set mount point for cloned resource                
                if (request.SnapshotConnectParams.AutoNameSpecified && request.SnapshotConnectParams.AutoName)
                {
                    // Auto naming takes priority over StorageResourceMappings. When AutoName is
                    // both specified and true, a free drive letter or volume mount point is
                    // generated and the mappings are never consulted.
                    cloneResource.ResourceName = PathUtils.GetAvailableDriveLetterOrVolumeMountpoint(true);
                    PelnetiaLogger.LogTrace(
                        String.Format("Auto generated vmp: {0}", cloneResource.ResourceName)
                        , null, null);
                }                
                //Check for storagemappings in the request
                else if (request.SnapshotConnectParams.StorageResourceMappings != null
                    && request.SnapshotConnectParams.StorageResourceMappings.Count() > 0)
                {
                    SDStorageResource mapped =
                        SnapConnectHelpers.GetMountPointForResource(originalResource, request.SnapshotConnectParams);
                    if (mapped == null)
                    {
                        cloneResource.ResourceName = PathUtils.GetAvailableDriveLetterOrVolumeMountpoint(true);
                        PelnetiaLogger.LogTrace(
                            String.Format("Could not determine vmp,Auto generated vmp: {0}", cloneResource.ResourceName)
                            , null, null);
                    }
                    else
                    {
                        cloneResource.ResourceName = mapped.ResourceName;
                        PelnetiaLogger.LogTrace(
                            String.Format("specified vmp: {0}", cloneResource.ResourceName)
                            , null, null);
                    }
                }
                else
                {
                    // CreateResource later puts this empty string into MountPaths as the clone's
                    // only mount path.
                    cloneResource.ResourceName = String.Empty;
                    PelnetiaLogger.LogTrace(
                        "No drive letter/volume mount point will be assigned"
                        , null, null);
                }              

                // CreateResource reads these two fields, and they are set only after a name has
                // been chosen without an exception.
                cloneInfo.NewResource = cloneResource;
                cloneInfo.NewStorageSystemLUN = new SDStorageSystemLUN();

                // The id comes from the clone's vserver and may differ from the source LUN's
                // system. CreateResource compares the two ids to decide whether to mount as a
                // secondary disk.
                cloneInfo.NewStorageSystemLUN.StorageSystemId = StorageSystemManager.GetStorageSystemId(cloneVolumeInfo.CloneVserver);
                // Without both a storage system name and a volume name on the snap locator, the
                // source volume name in cloneVolumeInfo is replaced by the clone volume in both
                // LunPath and ResourceName.
                if (string.IsNullOrEmpty(cloneInfo.SnapLocator.StorageSystemName) ||
                    string.IsNullOrEmpty(cloneInfo.SnapLocator.StorageVolumeName))
                {
                    cloneInfo.NewStorageSystemLUN.LunPath = PathUtils.ReplaceVolumeinLunPath(cloneInfo.StorageSystemLUN.LunPath, cloneVolumeInfo.Volume, cloneVolumeInfo.CloneVolume);
                    cloneInfo.NewStorageSystemLUN.ResourceName = PathUtils.ReplaceVolumeinLunPath(cloneInfo.StorageSystemLUN.ResourceName, cloneVolumeInfo.Volume, cloneVolumeInfo.CloneVolume);
                }
                else
                {
                    // Otherwise the volume name to replace is taken from cloneInfo.StorageResource
                    // instead of cloneVolumeInfo.
                    cloneInfo.NewStorageSystemLUN.LunPath = PathUtils.ReplaceVolumeinLunPath(cloneInfo.StorageSystemLUN.LunPath, cloneInfo.StorageResource.Volume.Name, cloneVolumeInfo.CloneVolume);
                    cloneInfo.NewStorageSystemLUN.ResourceName = PathUtils.ReplaceVolumeinLunPath(cloneInfo.StorageSystemLUN.ResourceName, cloneInfo.StorageResource.Volume.Name, cloneVolumeInfo.CloneVolume);
                    // This second pass runs on the already rewritten ResourceName, replacing the
                    // source storage system identity with the snap locator's system name. LunPath
                    // gets only the volume replacement.
                    cloneInfo.NewStorageSystemLUN.ResourceName = PathUtils.ReplaceVolumeinLunPath(cloneInfo.NewStorageSystemLUN.ResourceName, cloneInfo.StorageResource.StorageSystemId.Identity, cloneInfo.SnapLocator.StorageSystemName);
                }
                // Records the clone volume together with the vserver it lives on.
                cloneInfo.NewStorageSystemLUN.Volume = new SMCoreContracts.SDStorageVolume(cloneVolumeInfo.CloneVolume, cloneVolumeInfo.CloneVserver);
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(@"An error occured while updating resource clone information");
                PelnetiaLogger.LogError(ex);                
                throw;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// Creates the resource( LUN)
        /// </summary>
        /// <param name="storageSystem"></param>
        /// <param name="resource"></param>
        /// <param name="cloneInfo"></param>
        /// <param name="connectRequest"></param>
        /// <param name="clonedResource"></param>
        /// <returns></returns>
        public SDMessage CreateResource(string storageSystem, SDStorageResource resource, ResourceCloneInfo cloneInfo, SDSnapshotConnectRequest1 connectRequest, out SDStorageResource clonedResource)
        {
            // Any exception below is logged at trace level only and becomes a null return, so
            // callers must treat null as failure. clonedResource stays null unless the
            // provisioning call returned.
            clonedResource = null;
            SDMessage message;
            try
            {
                
                PelnetiaLogger.LogBeginFunction();
                // This starts as a normal mount and is switched to MountSecondaryDisk only when
                // the clone LUN sits on a different storage system than the source.
                var mountConText = DiskOperationContext.MountDisk;
                SDFilesystem originalResource = resource as SDFilesystem;
                SDFilesystem cloneResource = cloneInfo.NewResource as SDFilesystem;
                SDProvisionCreateStorageResponse response = null;
                SDProvisionCreateStorageRequest request = new SDProvisionCreateStorageRequest();
                StorageCreateParams createParam = new StorageCreateParams();
                LunInformation lunInfo = new LunInformation();
                // The LUN to connect is the clone's path on the clone's storage system, both taken
                // from NewStorageSystemLUN as set by UpdateCloneResource.
                lunInfo.StorageSystemName = cloneInfo.NewStorageSystemLUN.StorageSystemId.Identity;
                lunInfo.LunName = cloneInfo.NewStorageSystemLUN.LunPath;
                FileSystemParams fileSystemInfo = new FileSystemParams();

                fileSystemInfo.MountPaths = new[] { cloneResource.ResourceName };
                createParam.LunInfo = new[] { lunInfo };
                createParam.FileSystemInfo = fileSystemInfo;
                createParam.RawDeviceMapping = originalResource.IsRawDeviceMapping;

                // Igroups are looked up for the source LUN on the source system, so the clone's
                // igroup is chosen from those the source is mapped to.
                GetIgroupRequest setIgroupRequest = new GetIgroupRequest();
                setIgroupRequest.StorageSystem = cloneInfo.StorageSystemLUN.StorageSystemId.Identity;
                setIgroupRequest.Lun = cloneInfo.StorageSystemLUN.LunPath;

                GetIgroupResponse igroupResponse = StorageServiceProviderFactory.GetIgroupManager(setIgroupRequest.StorageSystem).GetIgroup(setIgroupRequest);
                // If the lookup fails or finds no igroups, iGroupNames, Datastore and
                // InitiatorInfo stay unset, the mount context stays MountDisk, and provisioning
                // still goes ahead.
                if (igroupResponse.Result.SDError == (int)PelnetiaErrorCode.NO_ERROR && igroupResponse.Igroups != null && igroupResponse.Igroups.Count > 0)
                {
                    //set Igroup names as IgroupNames to StorageCreateParams

                    var rawFlag = false;
                    // rawFlag is true only when IsRawDeviceMapping holds true; a null value counts
                    // as not raw.
                    if (originalResource.IsRawDeviceMapping.HasValue)
                    {
                        rawFlag = originalResource.IsRawDeviceMapping.HasValue ? originalResource.IsRawDeviceMapping.Value : false;
                    }
                    if (rawFlag == false)
                    {
                        //Get host role initiators 
                        List<Initiator> hostInitiators = HostServiceProviderFactory.InitiatorManager.GetHostInitiators(Environment.MachineName);
                        // A non-raw disk is matched through this host's own initiators, so a host
                        // with none fails here. The exception is caught below and the method
                        // returns null.
                        if (hostInitiators == null || hostInitiators.Count <= 0)
                        {
                            //throw error 
                            var errorMsg = string.Format("No initiators found in the host {0}", Environment.MachineName);
                            PelnetiaLogger.LogError(errorMsg);
                            throw new PelnetiaException(errorMsg);
                        }

                        // The first igroup that shares an initiator with the host wins, and the
                        // loop stops there. Example: igroup A has no initiators and is logged and
                        // skipped. Igroup B lists only other hosts. Igroup C holds this host's
                        // node address in different case. The result is that iGroupNames becomes
                        // [C].
                        foreach (var igroup in igroupResponse.Igroups)
                        {
                            //Get initiators in igroup if host initiator found in igroup add igroupname to IgroupNames
                            var igroupInitiators = igroup.Initiators;
                            if (igroupInitiators == null || igroupInitiators.Count <= 0)
                            {
                                var errorMsg = string.Format("No initiators found in the igroup {0}", igroup.InitiatorGroupName);
                                PelnetiaLogger.LogError(errorMsg);
                            }
                            else
                            {
                                PelnetiaLogger.LogTrace(string.Format("Initiators in Igroup {0}:", igroup.InitiatorGroupName));
                                PelnetiaLogger.LogTrace(String.Join(", ", igroupInitiators));
                                // Host initiators are compared by both node and port address, and
                                // the Intersect below ignores case.
                                var hostInitiatorsList = new List<String>(hostInitiators.Select(initiator => initiator.NodeAddress));
                                hostInitiatorsList.AddRange(hostInitiators.Select(initiator => initiator.PortAddress));
                                PelnetiaLogger.LogTrace(String.Format("Host Initiators: {0}", String.Join(", ", hostInitiatorsList)));

                                if (igroupInitiators.Intersect(hostInitiatorsList, StringComparer.InvariantCultureIgnoreCase).Any())
                                {
                                    createParam.iGroupNames = new[] { igroup.InitiatorGroupName };
                                    PelnetiaLogger.LogTrace(string.Format("Host Initiator(s) for host {0} are present in the iGroup {1}", Environment.MachineName, createParam.iGroupNames[0])); 
                                    break;
                                }
                                else
                                {
                                    var warnMsg = string.Format("Host Initiator(s) for host {0} are NOT present in the iGroup {1}, continue...", Environment.MachineName, igroup.InitiatorGroupName);
                                    PelnetiaLogger.LogTrace(warnMsg);
                                }
                            }
                        }
                        // Finding no matching igroup is only logged, and provisioning proceeds
                        // with iGroupNames unset.
                        if (createParam.iGroupNames == null || createParam.iGroupNames.Count() == 0)
                        {
                            PelnetiaLogger.LogError(string.Format("Host Initiator(s) for host {0} are NOT present in any of the iGroup on {1}", Environment.MachineName, setIgroupRequest.StorageSystem));
                        }
                    }
                    else
                    {
                        // For raw device mapping the first igroup is used without checking host
                        // initiators, and the original datastore name is passed along.
                        createParam.iGroupNames = new[] { igroupResponse.Igroups[0].InitiatorGroupName };
                        createParam.Datastore = originalResource.DataStoreName;
                        PelnetiaLogger.LogTrace(string.Format("ESX Initiator(s) with datastore '{0}' corresponding to host '{1}' must be present in the iGroup '{2}'", createParam.Datastore, Environment.MachineName, createParam.iGroupNames[0]));
                    }
                    // When the clone and the source are on different systems, the disk is mounted
                    // as a secondary disk. The first igroup's initiators are sent as initiator
                    // info, whichever igroup was matched above.
                    if (!cloneInfo.NewStorageSystemLUN.StorageSystemId.Equals(cloneInfo.StorageSystemLUN.StorageSystemId))
                    {
                        mountConText = DiskOperationContext.MountSecondaryDisk;

                        var hostInitiatorInfo = new HostInitiatorInfo();
                        hostInitiatorInfo.Initiators = igroupResponse.Igroups.First().Initiators;
                        var initiatorInfos = new List<HostInitiatorPorts>();
                        initiatorInfos.Add(hostInitiatorInfo.GetHostInitiatorPorts());
                        createParam.InitiatorInfo = initiatorInfos.ToArray();
                    }
                }

                // The partition style is read from the source LUN's signature. A positive MBR
                // signature gives MBR, otherwise a non-empty GPT guid gives GPT, and anything else
                // gives UNKNOWN. If the call fails, HostVolumeInfo is left unset.
                LunManagement lunMgmtManager = StorageServiceProviderFactory.GetLunManagementManager(cloneInfo.StorageSystemLUN.StorageSystemId.Identity);
                GetLunSignatureRequest lunSignatureRequest = new GetLunSignatureRequest(cloneInfo.StorageSystemLUN.StorageSystemId.Identity, cloneInfo.StorageSystemLUN.LunPath);
                GetLunSignatureResponse signatureResponse = lunMgmtManager.GetLUNSignature(lunSignatureRequest);
                if (signatureResponse.Result != null && signatureResponse.Result.SDError == (int)PelnetiaErrorCode.NO_ERROR)
                {
                    createParam.HostVolumeInfo = new HostVolumeParams();
                    createParam.HostVolumeInfo.VolumeType = new VolumeType();
                    if (signatureResponse.SignatureMbr.HasValue && signatureResponse.SignatureMbr.Value > 0)
                    {
                        createParam.HostVolumeInfo.VolumeType.Partition = PartitionStyle.MBR;
                    }
                    else if (signatureResponse.SignatureGpt.HasValue && signatureResponse.SignatureGpt.Value != Guid.Empty)
                    {
                        createParam.HostVolumeInfo.VolumeType.Partition = PartitionStyle.GPT;
                    }
                    else
                    {
                        createParam.HostVolumeInfo.VolumeType.Partition = PartitionStyle.UNKNOWN;
                    }
                }

                //ClusteredSharedVolume
                if (connectRequest != null && connectRequest.SnapshotConnectParams != null)
                {
                    createParam.SharedDisk = connectRequest.SnapshotConnectParams.Shared;
                    createParam.ClusteredSharedVolume = connectRequest.SnapshotConnectParams.ClusteredSharedVolume;
                }
                
                request.StorageCreateParams = new[] { createParam };

                 // mountConText tells the provisioning manager whether to mount normally or as a
                 // secondary disk.
                 response = DiskProvisioningManager.SDProvisionCreateStorage(request, mountConText);
                clonedResource = cloneResource;
                // When the first created storage reports a path on a cluster shared volume, that
                // path replaces the chosen mount name as the clone's ResourceName.
                if (response != null && response.CreatedStorage != null && response.CreatedStorage.Count() > 0
                && response.CreatedStorage[0].HostFileSystem != null 
                && response.CreatedStorage[0].HostFileSystem.bIsPathOnCSV)
                {
                    clonedResource.ResourceName = response.CreatedStorage[0].HostFileSystem.Name;
                }

                // The provisioning message is returned as it is, and a null response gives null.
                message = ((response != null) ? response.Message : null);
            }
            catch (Exception exception)
            {
                // The failure detail is written only to the trace log, and the caller receives a
                // null message.
                PelnetiaLogger.LogTrace(string.Format("exception '{0}' caught", exception.Message), null, null);
                message = null;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();                   
            }
            return message;
       }

        /// <summary>
        /// Removes the disk (LUN)
        /// </summary>
        /// <param name="storageSystem"></param>
        /// <param name="resource"></param>
        /// <returns></returns>
        public SDMessage RemoveResource(string storageSystem, SDStorageResource resource, bool ignorePathContainVMPCheck = false)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // The resource must be an SDFilesystem, and its ResourceName is the only
                // identifier placed in the delete request.
                SDFilesystem cloneResource = resource as SDFilesystem;
                PelnetiaLogger.LogTrace(string.Format("Removing LUN: {0}", cloneResource.ResourceName));

                SDProvisionDeleteStorageRequest provisionDeleteRequest = new SDProvisionDeleteStorageRequest();
                provisionDeleteRequest.IgnorePathContainVMPCheck = ignorePathContainVMPCheck;

                StorageDisconnectParams disconnectParam = new StorageDisconnectParams();
                disconnectParam.FileSystemName = cloneResource.ResourceName;
                
                provisionDeleteRequest.StorageDisconnectParams = new[] { disconnectParam };
                SDProvisionDeleteStorageResponse response = DiskProvisioningManager.SDProvisionDeleteStorage(provisionDeleteRequest);
                // There is no catch here. A null response, a null message or a nonzero error is
                // logged but not thrown, and the caller gets the message, or null when there was
                // no response.
                if (response == null || response.Message == null || response.Message.SDError != (int)PelnetiaErrorCode.NO_ERROR)
                {
                    PelnetiaLogger.LogError(string.Format("Failed to dismount disk : {0}", cloneResource.ResourceName));
                    if (response != null && response.Message != null && !string.IsNullOrEmpty(response.Message.Message))
                    {
                        PelnetiaLogger.LogError(response.Message.Message);
                    }
                    
                }
                return response != null ? response.Message : null;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}

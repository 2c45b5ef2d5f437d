/*
 * Attaches cloned storage LUNs to this ESX-based guest as raw device mappings and detaches them
 * again. Each direction has one overload taking a clone component mapping and one taking
 * DiskCloneInfo. The mapping overloads check the RDM context, then hand the source filesystem,
 * cloned LUN and clone filesystem to one shared routine. That routine copies the datastore and RDM
 * file name onto the clone, reads the LUN id and igroup initiators from the storage system,
 * rescans host HBAs and maps the disk on the ESX host. The unmap overloads remove the device, then
 * delete the virtual disk through the RDM provisioning strategy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SnapDrive.Pelnetia.Core.Host;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Pelnetia.Core.Hypervisor;
using VirtualizationAPI;
using SnapDrive.Pelnetia.Core;
using SnapDrive.Pelnetia.ServiceProviders;
using System.IO;
using SnapDrive.Pelnetia.Core.Host.FileSystemManagement;

using SMCoreContracts;

namespace SnapDrivePlugIn
{
    /// <summary>
    /// Holds no state. Every method builds its own SMResult starting at error code 0. Each brackets
    /// its work with LogBeginFunction and a LogEndFunction in finally, so the log entries pair up
    /// even on early returns and exceptions.
    /// </summary>
    public static class RDMCloneManger
    {
        /// <summary>
        /// Shared mapping step for both ProcessIfRDMClone overloads. It returns error code 0 on
        /// success, but also when any argument is null or when MountRDMAsDirect is set, so the code
        /// alone does not tell skipped work from a completed mapping. Failures before the host
        /// connection check use -1. A missing ESX connection, an unresolved initiator or a failed
        /// MapVirtualDisk use 102. cloneFileSystem is modified in place and stays modified even
        /// when a later step fails.
        /// </summary>
        private static SMResult ProcessIfRDMCloneCommon(SDFilesystem sourceFileSystem, SDStorageSystemLUN clonedLun, SDFilesystem cloneFileSystem)
        {
            SMResult result = new SMResult();
            result._errorCode = 0;
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Null input is logged at error level but treated as nothing to do: result keeps
                // error code 0 and gets no message.
                if (sourceFileSystem == null || clonedLun == null || cloneFileSystem == null)
                {
                    PelnetiaLogger.LogError("Invalid input.");
                    return result;
                }

                // With this setting the clone is left to be mounted as a direct disk, so the RDM
                // path is skipped with success.
                if (SiConfigSettings.MountRDMAsDirect)
                {
                    PelnetiaLogger.LogError("MountRDMAsDirect=true, RDM will be mounted as direct disks");
                    return result;
                }

                PelnetiaLogger.LogTrace("Checking if disk is based on RDM");
                // RDM mapping needs an ESX host behind the guest. Any other guest ends here with
                // -1 and a message that is also logged.
                if (SdHostInfo.IsGuestBasedOnEsx() == false)
                {
                    result._message = "Error: RDM can be provisioned only on guest Operating systems based on Esx";
                    result._errorCode = -1;
                    PelnetiaLogger.LogError(result._message);
                    return result;
                }

                string datastoreName = sourceFileSystem.DataStoreName;
                string rdmFileName = sourceFileSystem.RdmFileName;

                // These three fields are set before any storage call, so they remain on
                // cloneFileSystem even if a later step returns an error. The datastore name is
                // also passed to MapVirtualDisk below.
                cloneFileSystem.IsRawDeviceMapping = true;
                cloneFileSystem.RdmFileName = rdmFileName;
                cloneFileSystem.DataStoreName = datastoreName;

                PelnetiaLogger.LogTrace(string.Format("Datastore: {0}", (string.IsNullOrEmpty(datastoreName)) ? string.Empty : datastoreName));
                PelnetiaLogger.LogTrace(string.Format("RDM File name: {0}", (string.IsNullOrEmpty(rdmFileName)) ? string.Empty : rdmFileName));

                //Now we have to add physical RDM disk. To do this, we need to determine Igroup for the lun. Then look at 
                //all initiators for the igroup, and find VirtualHBA that has matching initiator. Then map the virtual disk on 
                //esxhost for the found VirtualHBA

                if (clonedLun == null || clonedLun.StorageSystemId == null || string.IsNullOrEmpty(clonedLun.StorageSystemId.Name) || string.IsNullOrEmpty(clonedLun.LunPath))
                {
                    result._message = "Error: StorageSystem information not specified";
                    result._errorCode = -1;
                    PelnetiaLogger.LogError(result._message);
                    return result;
                }
                // The storage system used for every provider call and for MapVirtualDisk is
                // StorageSystemId.Identity, not the Name tested above.
                string putativeStorageSystem = clonedLun.StorageSystemId.Identity;
                PelnetiaLogger.LogTrace(string.Format("Storage system: {0}", putativeStorageSystem));
                PelnetiaLogger.LogTrace(string.Format("LUN path: {0}", clonedLun.LunPath));

                GetLunMappingInfoRequest getLunMappingInfoRequest;
                // Mapping info is requested for the single cloned LUN path; only the first
                // returned entry is used below.
                getLunMappingInfoRequest = new GetLunMappingInfoRequest(putativeStorageSystem);
                getLunMappingInfoRequest.Path = new List<string> { clonedLun.LunPath };
                GetLunMappingInfoResponse getlunMappingInfoResponse = StorageServiceProviderFactory.GetLunManagementManager(putativeStorageSystem).GetLunMappingInfo(getLunMappingInfoRequest);
                string strErrorMessage;
                // Only a response that carries a Result with a nonzero SDError counts as a
                // reported failure here. The provider message is appended directly to the fixed
                // text with no separator. A null response or null Result passes this test and
                // reaches the next check.
                if (getlunMappingInfoResponse != null && getlunMappingInfoResponse.Result != null && getlunMappingInfoResponse.Result.SDError != 0)
                {
                    strErrorMessage = "Failed to get LUN mapping info";
                    if (!string.IsNullOrEmpty(getlunMappingInfoResponse.Result.Message))
                    {
                        strErrorMessage = strErrorMessage + getlunMappingInfoResponse.Result.Message;
                    }
                    result._errorCode = -1;
                    result._message = strErrorMessage;
                    PelnetiaLogger.LogError(result._message);
                    return result;
                }
                // The first mapping entry alone supplies both the LUN id and the igroup. An empty
                // list fails with -1, and this path returns without logging.
                if (getlunMappingInfoResponse.LunMappingInfo == null || getlunMappingInfoResponse.LunMappingInfo.Count <= 0 || getlunMappingInfoResponse.LunMappingInfo[0] == null)
                {
                    result._message = "Error: Failed to determine LUN mapping info";
                    result._errorCode = -1;
                    return result;
                }

                // This LUN id is cast to uint and passed to MapVirtualDisk as the raw device
                // mapped LUN id.
                int rawDeviceMappedLunId = getlunMappingInfoResponse.LunMappingInfo[0].LunId;
                PelnetiaLogger.LogTrace(string.Format("Lun Id: {0}", rawDeviceMappedLunId));


                // EsxHost is needed for both the HBA rescans and the mapping below; without it the
                // method returns 102 without logging.
                if (SdHostInfo.EsxHost == null)
                {
                    result._message = "Error: Failed to initialize connection to vSphere / ESX server";
                    result._errorCode = 102;
                    return result;
                }

                //Get initiator from Igroup
                string foundInitiatorName = string.Empty;
                string nameOfIgroup = getlunMappingInfoResponse.LunMappingInfo[0].InitiatorGroup;
                PelnetiaLogger.LogTrace(string.Format("Igroup: {0}", (string.IsNullOrEmpty(nameOfIgroup)) ? string.Empty : nameOfIgroup));
                GetIgroupRequest getIgroupRequest = new GetIgroupRequest();
                getIgroupRequest.StorageSystem = putativeStorageSystem;
                getIgroupRequest.IgroupNames = new List<string> { nameOfIgroup };
                GetIgroupResponse getIgroupResponse = StorageServiceProviderFactory.GetIgroupManager(putativeStorageSystem).GetIgroup(getIgroupRequest);
                // The chain guards each level before First() is called: response, success code, a
                // non-empty igroup list, a first igroup with at least one initiator, and a
                // non-empty first initiator. Only the first initiator of the first igroup is
                // chosen. Any other case returns 102 without logging.
                if (getIgroupResponse != null && getIgroupResponse.Result != null && getIgroupResponse.Result.SDError == 0 &&
                    getIgroupResponse.Igroups != null && getIgroupResponse.Igroups.Count() > 0 &&
                    getIgroupResponse.Igroups.First() != null &&
                    getIgroupResponse.Igroups.First().Initiators != null && getIgroupResponse.Igroups.First().Initiators.Count() > 0 &&
                    !string.IsNullOrEmpty(getIgroupResponse.Igroups.First().Initiators.First())
                    )
                {
                    PelnetiaLogger.LogTrace(string.Format("Initiators in Igroup '{0}': {1}", nameOfIgroup, string.Join(",", getIgroupResponse.Igroups.First().Initiators.ToArray())));
                    foundInitiatorName = getIgroupResponse.Igroups.First().Initiators.First();
                }
                else
                {
                    result._message = "Error: Failed to determine initiator to be used";
                    result._errorCode = 102;
                    return result;
                }

                PelnetiaLogger.LogTrace(string.Format("Initiator: {0}", foundInitiatorName));

                EnumAdapterType HbaType = EnumAdapterType.eUnknown;
                // The checks above guarantee a non-empty initiator here. So HbaType is set to FCP
                // or iSCSI on this path, and eUnknown is not passed on.
                if (!string.IsNullOrEmpty(foundInitiatorName))
                {
                    // A name that fails the iSCSI name check is taken as an FC port name and its
                    // colons are stripped. For example, 10:00:00:00:c9:12:34:56 becomes
                    // 10000000c9123456. The stripped form is what MapVirtualDisk receives.
                    if (!HostInitiatorManagementHelper.ValidateISCSIName(foundInitiatorName))
                    {
                        foundInitiatorName = foundInitiatorName.Replace(":", string.Empty);
                        HbaType = EnumAdapterType.eFCP;
                        PelnetiaLogger.LogTrace("FCP");
                    }
                    else
                    {
                        HbaType = EnumAdapterType.eISCSI;
                        PelnetiaLogger.LogTrace("ISCSI");
                    }
                }

                //Detect HBA
                foreach (IGroup lunIgroup in getIgroupResponse.Igroups)
                {
                    foreach (string actualInitiatorInIgroup in lunIgroup.Initiators)
                    {

                        // Together with the outer loop, this rescans every initiator of every
                        // returned igroup, not only the chosen one. Each initiator is passed as
                        // the storage system returned it, colons included. A failed rescan is only
                        // traced, and the mapping is still attempted.
                        V_HBA_STATUS detectHbaResult = SdHostInfo.EsxHost.FindAndRescanHBA(HbaType, actualInitiatorInIgroup);
                        if (detectHbaResult != V_HBA_STATUS.V_HBA_STATUS_OK)
                        {
                            PelnetiaLogger.LogTrace(string.Format("FindAndRescanHBA failed: {0}", detectHbaResult));
                        }
                    }
                }

                PelnetiaLogger.LogTrace(string.Format("Mapping virtual disk: {0}", clonedLun.SerialNumber));
                uint nRawDiskTargetLUNId = 0;
                // Size.Value throws if the LUN size is unset, which the catch turns into -1. The
                // size is divided by 1024 before it is passed. The serial number names the disk,
                // and the chosen initiator and HbaType select the HBA for the mapping.
                VIR_API_STATUS rc = SdHostInfo.EsxHost.MapVirtualDisk(clonedLun.SerialNumber, (uint)rawDeviceMappedLunId, datastoreName, putativeStorageSystem, clonedLun.Size.Value / 1024, false, string.Empty, false, HbaType, foundInitiatorName, out nRawDiskTargetLUNId);
                if (rc != VIR_API_STATUS.eSuccess)
                {
                    result._message = "Error: Failed to map virtual disk on Esx host";
                    result._errorCode = 102;
                    return result;
                }
                PelnetiaLogger.LogTrace("Mapping virtual disk-Done");

                return result;
            }
            catch (Exception exception)
            {
                // Any exception from the steps above, including a dereference of a null provider
                // response, ends as -1. The message is filled only when the exception carries one.
                result._errorCode = -1;
                if (!String.IsNullOrEmpty(exception.Message))
                {
                    result._message = String.Format("An error occured while cloning RDM based disk. {0}", exception.Message);
                }
                return result;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Mapping entry point driven by a clone component mapping. It returns 0 without doing work
        /// on null arguments or outside RDM context. The source host resource and clone storage
        /// resource are cast with as, so a resource of another type becomes null, and the common
        /// routine then also returns 0 with only a log line. Exceptions here, such as a missing
        /// storage footprint, become -1.
        /// </summary>
        public static SMResult ProcessIfRDMClone(SmCloneComponentMapping cloneMapping, SDFilesystem cloneFileSystem)
        {
            SMResult result = new SMResult();
            result._errorCode = 0;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (cloneMapping == null || cloneFileSystem == null)
                {
                    PelnetiaLogger.LogError("Invalid input.");
                    return result;
                }

                if (!CloneHelper.IsRDMContext(cloneMapping))
                {
                    PelnetiaLogger.LogTrace("RDM context=false");
                    return result;
                }
                else
                {
                    PelnetiaLogger.LogTrace("RDM context=true");
                }

                SDFilesystem diskSourceFileSystem = cloneMapping.sourcestorageFootPrint.HostResource as SDFilesystem;
                SDStorageSystemLUN clonedLun = cloneMapping.clonestorageFootPrint.StorageSystemResource as SDStorageSystemLUN;

                // The common routine's result replaces the local one, including its error code and
                // message.
                result = ProcessIfRDMCloneCommon(diskSourceFileSystem, clonedLun, cloneFileSystem);
            }
            catch (Exception exception)
            {
                result._errorCode = -1;
                if (!String.IsNullOrEmpty(exception.Message))
                {
                    result._message = String.Format("An error occured while cloning RDM based disk. {0}", exception.Message);
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return result;
        }

        /// <summary>
        /// Mapping entry point driven by DiskCloneInfo and the clone's mount point. Unlike the
        /// other overload, it builds a fresh SDFilesystem from the mount point and the clone disk
        /// id. It also requires the source datastore name, the RDM file name and the clone LUN path
        /// before calling the common routine.
        /// </summary>
        public static SMResult ProcessIfRDMClone(DiskCloneInfo diskCloneInfo, string mountPoint)
        {
            SMResult result = new SMResult();
            result._errorCode = 0;
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // An empty mount point, a missing DiskCloneInfo or a missing source filesystem
                // counts as nothing to do and returns 0.
                if (diskCloneInfo == null || diskCloneInfo.SourceFileSystem == null || String.IsNullOrEmpty(mountPoint))
                {
                    PelnetiaLogger.LogError("Invalid input.");
                    return result;
                }

                if (!CloneHelper.IsRDMContext(diskCloneInfo))
                {
                    PelnetiaLogger.LogTrace("RDM context=false");
                    return result;
                }
                else
                {
                    PelnetiaLogger.LogTrace("RDM context=true");
                }
                
                PelnetiaLogger.LogTrace(string.Format("diskCloneInfo.CloneDiskId: {0}, mountPoint: {1}", diskCloneInfo.CloneDiskId, mountPoint));

                SDFilesystem diskSourceFileSystem = diskCloneInfo.SourceFileSystem as SDFilesystem;

                SDFilesystem cloneFileSystem = new SDFilesystem();
                cloneFileSystem.ResourceName = mountPoint;
                cloneFileSystem.DiskSerialNumber = diskCloneInfo.CloneDiskId;

                if (String.IsNullOrEmpty(diskSourceFileSystem.DataStoreName))
                {
                    // These validation failures are thrown as PelnetiaException, so that the catch
                    // below converts them into error code -1.
                    throw new PelnetiaException("Invalid input specified for restore. Details: SourceFileSystem DataStoreName is empty");
                }

                if (String.IsNullOrEmpty(diskSourceFileSystem.RdmFileName))
                {
                    throw new PelnetiaException("Invalid input specified for restore. Details: SourceFileSystem RdmFileName is empty");
                }

                if (diskCloneInfo.CloneLUN == null || String.IsNullOrEmpty(diskCloneInfo.CloneLUN.LunPath))
                {
                    throw new PelnetiaException("Invalid input specified for restore. Details: CloneLUN info is empty");
                }

                // Only PelnetiaException is caught in this method. Any other exception propagates from
                // the lines above. The common routine catches all exceptions itself.
                result = ProcessIfRDMCloneCommon(diskSourceFileSystem, diskCloneInfo.CloneLUN, cloneFileSystem);
            }
            catch (PelnetiaException pelnetiaException)
            {
                // The message is logged here, unlike the catches of the other two mapping methods,
                // which return without logging.
                result._errorCode = -1;
                if (!String.IsNullOrEmpty(pelnetiaException.Message))
                {
                    result._message = String.Format("An error occured while cloning RDM based disk. {0}", pelnetiaException.Message);
                }
                PelnetiaLogger.LogError(result._message);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return result;
        }

        /// <summary>
        /// Unmap entry point driven by a clone component mapping. It returns 0 outside RDM context
        /// and when no RDM provisioning strategy is available. Missing LUN information and any
        /// exception both yield -2 with a Partial OK message. The steps run in order: dismount the
        /// volume, remove the device, then delete the virtual disk for the local machine.
        /// </summary>
        public static SMResult ProcessUnmapIfRDMClone(SmCloneComponentMapping cloneMapping)
        {
            SMResult result = new SMResult();
            result._errorCode = 0;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Outside RDM context the method returns success, although the log line is written
                // at error level.
                if (!CloneHelper.IsRDMContext(cloneMapping))
                {
                    PelnetiaLogger.LogError("RDM context=false");
                    return result;
                }

                // The RDM strategy does the actual deletion. When it is null, every cleanup step
                // below is skipped and the result stays 0.
                IDiskProvisioningStrategy iDiskProvisioningStrategy = DiskProvisioningStrategyManger.GetStrategy(SMCoreContracts.Virtualization.SDVirtualResourceType.SDVmwareRDM);
                if (iDiskProvisioningStrategy != null)
                {
                    List<string> esxNames = new List<string>();
                    // The local machine name is the single entry in the host name list passed to
                    // DeleteVirtualDisk.
                    esxNames.Add(Environment.MachineName);
                    SDFilesystem cloneFileSystem = cloneMapping.clonestorageFootPrint.HostResource as SDFilesystem;

                    //As a first step, we have to try to dismount the volume, otherwise unmounting volume
                    //may succeeed but unmap virtual disk may fail due to OS lock
                    bool forceDismount = true;
                    // forceDismount is an out argument, so the callee never reads its initial
                    // value. A return value of -1 marks a failed dismount.
                    IntPtr ret = FileSystemManager.LockAndDismountVolume(cloneFileSystem, out forceDismount);
                    if ((int)ret == -1)
                    {
                        PelnetiaLogger.LogTrace("Failed to dismount volume.");
                        //Continue with unmapping LUN. Who knows, maybe LUN was already unmapped
                    }

                    // Device removal uses the volume and disk instance name of the clone
                    // filesystem. It is skipped when the host resource is missing or is not an
                    // SDFilesystem.
                    if (cloneFileSystem != null)
                    {
                        // Removing the previous signature
                        DeviceHelper.Uninstall(cloneFileSystem.Volume, cloneFileSystem.DiskInstanceName);
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace("cloneFileSystem is null!!!");
                    }

                    string putativeStorageSystem = string.Empty;

                    // delete virtual disk
                    SDStorageSystemLUN clonedLun = cloneMapping.clonestorageFootPrint.StorageSystemResource as SDStorageSystemLUN;
                    // By this point the volume has already been through the dismount and device
                    // removal steps, which is why this failure is reported as partial with -2.
                    if (clonedLun == null || clonedLun.StorageSystemId == null || string.IsNullOrEmpty(clonedLun.StorageSystemId.Name) || string.IsNullOrEmpty(clonedLun.LunPath))
                    {
                        result._message = "Partial OK, Error: StorageSystem information not specified";
                        result._errorCode = -2;
                        PelnetiaLogger.LogError(result._message);
                        return result;
                    }
                    // Unlike the mapping routine, which uses StorageSystemId.Identity, deletion
                    // uses StorageSystemId.Name.
                    putativeStorageSystem = clonedLun.StorageSystemId.Name;
                    PelnetiaLogger.LogTrace(string.Format("Storage system: {0}", putativeStorageSystem));
                    PelnetiaLogger.LogTrace(string.Format("LUN path: {0}", clonedLun.LunPath));
                    iDiskProvisioningStrategy.DeleteVirtualDisk(esxNames, cloneFileSystem, clonedLun.LunPath, putativeStorageSystem);
                }

                PelnetiaLogger.LogTrace("Unmapping virtual disk-Done");

                return result;
            }
            catch (Exception exception)
            {
                // Any exception thrown after the context check is reported as -2 with the same
                // Partial OK prefix, without logging.
                result._errorCode = -2;
                if (!String.IsNullOrEmpty(exception.Message))
                {
                    result._message = String.Format("Partial OK, An error occured while unmapping RDM based disk. {0}", exception.Message);
                }
                return result;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Unmap entry point driven by DiskCloneInfo. Unlike the mapping overloads, missing input
        /// here is an error with -1. It does not dismount the volume. Instead it removes the device
        /// by the clone disk serial number and then deletes the virtual disk through the RDM
        /// strategy. Failures and exceptions yield -1, while a missing strategy only logs and
        /// returns 0.
        /// </summary>
        public static SMResult ProcessUnmapIfRDMClone(DiskCloneInfo diskCloneInfo)
        {
            SMResult result = new SMResult();
            result._errorCode = 0;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (!CloneHelper.IsRDMContext(diskCloneInfo))
                {
                    PelnetiaLogger.LogError("RDM context=false");
                    return result;
                }
                else
                {
                    PelnetiaLogger.LogTrace("RDM context=true");
                }

                if (diskCloneInfo == null || diskCloneInfo.CloneFileSystem == null || diskCloneInfo.CloneLUN == null)
                {
                    result._message = "Invalid input.";
                    result._errorCode = -1;
                    PelnetiaLogger.LogError(result._message);
                    return result;
                }

                // The clone filesystem must be an SDFilesystem; another type fails with -1 rather
                // than being skipped.
                SDFilesystem cloneFileSystem = diskCloneInfo.CloneFileSystem as SDFilesystem;
                if (cloneFileSystem == null)
                {
                    result._message = "cloneFileSystem is null";
                    result._errorCode = -1;
                    PelnetiaLogger.LogError(result._message);
                    return result;
                }

                // This writes the clone disk id into the caller's filesystem object, so the value
                // remains on DiskCloneInfo after the call. DeleteVirtualDisk receives the object
                // with this serial number set.
                cloneFileSystem.DiskSerialNumber = diskCloneInfo.CloneDiskId;

                PelnetiaLogger.LogTrace(string.Format("cloneFileSystem.DiskSerialNumber = '{0}'", cloneFileSystem.DiskSerialNumber));
                
                SDStorageSystemLUN clonedLun = diskCloneInfo.CloneLUN;
                // StorageSystemId.Name and LunPath are both required because both are passed to
                // DeleteVirtualDisk below.
                if (clonedLun.StorageSystemId == null || string.IsNullOrEmpty(clonedLun.StorageSystemId.Name) || string.IsNullOrEmpty(clonedLun.LunPath))
                {
                    result._message = "Error: StorageSystem or lun path information not specified";
                    result._errorCode = -1;
                    PelnetiaLogger.LogError(result._message);
                    return result;
                }


                IDiskProvisioningStrategy iDiskProvisioningStrategy = DiskProvisioningStrategyManger.GetStrategy(SMCoreContracts.Virtualization.SDVirtualResourceType.SDVmwareRDM);
                if (iDiskProvisioningStrategy != null)
                {
                    List<string> esxNames = new List<string>();
                    esxNames.Add(Environment.MachineName);

                    // Removing the previous signature
                    PelnetiaLogger.LogTrace(string.Format("Uninstall the device for Disk - SerialNumber = {0}", diskCloneInfo.CloneDiskId));
                    // Device removal is keyed by the disk serial number rather than by volume, so
                    // it does not depend on the clone filesystem's volume or instance fields.
                    DeviceHelper.UninstallByDiskSerialNumber(diskCloneInfo.CloneDiskId);

                    string putativeStorageSystem = clonedLun.StorageSystemId.Name;
                    PelnetiaLogger.LogTrace(string.Format("Storage system: {0}", putativeStorageSystem));
                    PelnetiaLogger.LogTrace(string.Format("LUN path: {0}", clonedLun.LunPath));
                    iDiskProvisioningStrategy.DeleteVirtualDisk(esxNames, cloneFileSystem, clonedLun.LunPath, putativeStorageSystem);
                }
                else
                {
                    PelnetiaLogger.LogTrace("iDiskProvisioningStrategy is null");
                }

                PelnetiaLogger.LogTrace("Unmapping virtual disk-Done");

                return result;
            }
            catch (Exception exception)
            {
                // Exceptions are logged here whether or not they carry a message. The result is
                // returned after the finally block runs.
                result._errorCode = -1;
                if (!String.IsNullOrEmpty(exception.Message))
                {
                    result._message = String.Format("An error occured while unmapping RDM based disk. {0}", exception.Message);
                    PelnetiaLogger.LogError(result._message);
                }
                else
                {
                    PelnetiaLogger.LogError("An error occured while unmapping RDM based disk.");
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return result;
        }
    }
}

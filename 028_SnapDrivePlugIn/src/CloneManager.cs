/*
 * Mounts storage clones on the local machine and tears them down again. Clone validates the
 * request and rescans disks. For every clone component mapping it picks a free drive letter or
 * mount point and asks the partition management strategy to attach the clone disk there. On
 * success it records the mount in the clone footprint's HostResource. DeleteClone only runs the
 * RDM unmap step per component, while PostDeleteClone rescans and deletes the mount directories
 * recorded in HostResource.ResourceName. All three methods hold the same static lock for their
 * whole body, and each reports failure through error code -1 and a message.
 */
using System;
using System.ServiceModel;
using System.Security.Cryptography;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Hypervisor;
using SnapDrive.Pelnetia.Core.Host;

using SMCoreContracts;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Pelnetia.ServiceProviders;
using SnapDrive.Pelnetia.Common.Configuration;

namespace SnapDrivePlugIn
{
    using SMC = SMCoreContracts;
    using SdFs = SDFilesystem;
    public class CloneManager
    {
        /// <summary>
        /// Shared by Clone, DeleteClone and PostDeleteClone. Because it is static, it serializes
        /// these operations across every caller in the process, not per instance.
        /// </summary>
        private static volatile object cloneLock = new object();
        /// <summary>
        /// An error in one component does not stop the loop. Later components are still mounted,
        /// and the response carries -1 plus the messages of every failure.
        /// </summary>
        public static SMCoreContracts.SmCreateCloneResponse Clone(SMCoreContracts.SmCreateCloneRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            SMCoreContracts.SmCreateCloneResponse response = new SMCoreContracts.SmCreateCloneResponse();
            response.Result = new SMCoreContracts.SMResult();
            response.Result._errorCode = (int)NcErrorCodes.SUCCESS;
            // Set before validation, so the response returns the request's clones even on the
            // invalid-request path. The loop below iterates response.Clones and updates the
            // mappings it finds there.
            response.Clones = request.Clones;
            try
            {                
                lock (cloneLock)
                {
                    PelnetiaLogger.LogTrace("acquired lock in clone");

                    if (!request.IsValid())
                    {
                        PelnetiaLogger.LogError("Error: Invalid cloning request specified");
                        response.Result._errorCode = -1;
                        response.Result._message = "Error: Invalid cloning request specified";
                        return response;
                    }

                    // Empty unless the request turned off auto-assign and supplied
                    // AssignMountPointUnderPath. The empty string is passed as-is to the mount
                    // point lookup.
                    string vmpRoot = request.GetMountPointRootforCloning();
                    if(!string.IsNullOrEmpty(vmpRoot))
                    {
                        PelnetiaLogger.LogTrace(string.Format("Vmp root specified: {0}", vmpRoot));
                    }

                    // Rescans the local machine's disks once, before any clone disk is resolved by
                    // id or serial in the loop.
                    DiskManager.RescanEx(System.Environment.MachineName);

                    // iterate to find the clone targets and mount
                    foreach (SMC.SmClone clone in response.Clones)
                    {
                        if (clone != null && clone.CloneComponents != null)
                        {
                            foreach (SMCoreContracts.SmCloneComponentMapping component in clone.CloneComponents.CloneComponentMapping)
                            {
                                // Returns the virtual disk id if the clone footprint has one,
                                // otherwise the LUN serial number, otherwise an empty string.
                                string diskToBeMounted = component.GetDiskToBeMounted();
                                // Requested separately for each component, so every mapping gets
                                // its own target. A mapping without a clone footprint still gets a
                                // target here, paired with an empty disk id.
                                string targetMountPoint = PathUtils.GetAvailableDriveLetterOrVolumeMountpoint(true, vmpRoot);
                                SdFs clonedFS = new SdFs()
                                {
                                    ResourceName = targetMountPoint,
                                    DiskSerialNumber = diskToBeMounted
                                };

                                // Runs before the mount attempt. If the mount then fails,
                                // ProcessUnmapIfRDMClone is called for the same component.
                                RDMCloneManger.ProcessIfRDMClone(component, clonedFS);

                                PelnetiaLogger.LogTrace(string.Format("{0} => [{1}]", diskToBeMounted, targetMountPoint));

                                AddPartitionAccessPathRequest addPartitionAccessPathrequest = new AddPartitionAccessPathRequest(diskToBeMounted, targetMountPoint);

                                // The strategy is looked up per component for the local machine
                                // name, the same host that was rescanned.
                                IPartitionManagementStrategy strategy = PartitionManagementStrategyManager.GetStrategy(System.Environment.MachineName);
                                AddPartitionAccessPathResponse addPartitionAccessPathResponse = strategy.AddPartitionAccessPath(addPartitionAccessPathrequest);

                                // A null response, a null result or any SDError other than SUCCESS
                                // each count as a failure.
                                if (addPartitionAccessPathResponse == null || addPartitionAccessPathResponse.Result == null || 
                                    addPartitionAccessPathResponse.Result.SDError != (uint)NcErrorCodes.SUCCESS)
                                {
                                    RDMCloneManger.ProcessUnmapIfRDMClone(component);

                                    response.Result._errorCode = -1;
                                    string error = string.Format("Failed to mount disk {0} to mountpoint [{1}].",
                                        diskToBeMounted, targetMountPoint);

                                    if(addPartitionAccessPathResponse != null && 
                                        addPartitionAccessPathResponse.Result != null && 
                                        !string.IsNullOrEmpty(addPartitionAccessPathResponse.Result.Message))
                                    {
                                        // The strategy's message is appended directly after the
                                        // formatted sentence and followed by a newline. Without
                                        // such a message, no newline is added.
                                        error = error + addPartitionAccessPathResponse.Result.Message + Environment.NewLine;
                                    }

                                    // Appends rather than assigns, so failures from several
                                    // components accumulate. Example: two failed mounts leave both
                                    // "Failed to mount disk" sentences in the message, in loop
                                    // order.
                                    response.Result._message += error;
                                }
                                else
                                {
                                    // Records the new mount point and disk serial on the clone
                                    // footprint. PostDeleteClone later reads
                                    // HostResource.ResourceName from here to find the directory to
                                    // delete.
                                    component.clonestorageFootPrint.HostResource = clonedFS;
                                }
                            }
                        }
                    }
                    PelnetiaLogger.LogTrace("released lock in clone");
                }
                return response;
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown inside the lock, replaces the accumulated
                // per-component messages with this single message. The lock statement releases
                // cloneLock as the exception leaves it.
                response.Result._errorCode = -1;
                response.Result._message = string.Format("Failed to mount the clone filesystem. Details: {0}", ex.Message);

                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Only the RDM unmap step runs here. There is no rescan and no directory cleanup;
        /// PostDeleteClone does that.
        /// </summary>
        public static SMCoreContracts.SmDeleteCloneResponse DeleteClone(SMCoreContracts.SmDeleteCloneRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            SMCoreContracts.SmDeleteCloneResponse response = new SMCoreContracts.SmDeleteCloneResponse();

            try
            {
                lock (cloneLock)
                {
                    PelnetiaLogger.LogTrace("acquired lock in deleteclone");
                    response.Result = new SMCoreContracts.SMResult();
                    response.Result._errorCode = (int)NcErrorCodes.SUCCESS;

                    if (!request.IsValid())
                    {
                        PelnetiaLogger.LogError("Error: Invalid delete clone request specified");
                        response.Result._errorCode = -1;
                        response.Result._message = "Error: Invalid delete clone request specified";
                        return response;
                    }

                    // A clone whose CloneComponents is null is skipped. A null
                    // CloneComponentMapping collection, however, throws and is reported through
                    // the catch block.
                    foreach (SMC.SmClone clone in request.clones)
                    {
                        if (clone != null && clone.CloneComponents != null)
                        {
                            foreach (SMC.SmCloneComponentMapping component in clone.CloneComponents.CloneComponentMapping)
                            {
                                RDMCloneManger.ProcessUnmapIfRDMClone(component);
                            }
                        }
                    }
                }
                return response;
            }
            catch (Exception ex)
            {
                response.Result._errorCode = -1;
                response.Result._message = string.Format("An error occured in delete clone operation. Details: {0}", ex.Message);

                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public static SMC.SmDeleteCloneResponse PostDeleteClone(SMC.SmDeleteCloneRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            SMC.SmDeleteCloneResponse response = new SMC.SmDeleteCloneResponse();
            response.Result = new SMC.SMResult();
            response.Result._errorCode = (int)NcErrorCodes.SUCCESS;
            try
            {
                lock (cloneLock)
                {
                    PelnetiaLogger.LogTrace("acquired lock in postdeleteclone");
                    if (!request.IsValid())
                    {
                        PelnetiaLogger.LogError("Error: Invalid post cloning request specified");
                        response.Result._errorCode = -1;
                        response.Result._message = "Error: Invalid post cloning request specified";
                        return response;
                    }

                    // Refreshes the local disk view before any directory is removed.
                    DiskManager.RescanEx(System.Environment.MachineName);
                    foreach (SMC.SmClone clone in request.clones)
                    {
                        if (clone != null && clone.CloneComponents != null)
                        {
                            foreach (SMC.SmCloneComponentMapping component in clone.CloneComponents.CloneComponentMapping)
                            {
                                // Only mappings with a recorded HostResource.ResourceName are
                                // touched, which is what Clone sets after a successful mount.
                                if (component.clonestorageFootPrint != null &&
                                    component.clonestorageFootPrint.HostResource != null &&
                                    !string.IsNullOrEmpty(component.clonestorageFootPrint.HostResource.ResourceName))
                                {
                                    bool status = PathUtils.DeleteIfDirectory(component.clonestorageFootPrint.HostResource.ResourceName);
                                    // A failed deletion is logged but leaves the error code at
                                    // SUCCESS, so the response does not report leftover
                                    // directories.
                                    if (!status)
                                    {
                                        PelnetiaLogger.LogError(string.Format("Failed to delete directory {0}", component.clonestorageFootPrint.HostResource.ResourceName));
                                    }
                                }
                            }
                        }
                    }
                    PelnetiaLogger.LogTrace("released lock in postdeleteclone");
                }
                return response;
            }
            catch (Exception ex)
            {
                response.Result._errorCode = -1;
                response.Result._message = string.Format("An error occured post delete clone operation. Details: {0}", ex.Message);

                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}

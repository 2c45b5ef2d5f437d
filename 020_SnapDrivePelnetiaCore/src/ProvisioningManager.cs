/*
 * Serves the provisioning contract by wrapping calls to helper managers and storage providers:
 * CIFS shares and volumes go through a validate-then-act pair on CIFSShareProvisioningManager or
 * VolumeProvisioningManager, volume and qtree listings go to the volume management service
 * provider, and space reclamation works directly on a host volume. Each public method brackets its
 * work with begin and end function logging and catches every exception, turning it into a response
 * whose Result carries the error, so callers get a response object rather than an exception.
 * ProvisionCIFSShare, RemoveCIFSShare and StartSpaceReclaimation also close job logging in their
 * finally blocks; the other methods do not.
 */
namespace SnapDrive.Pelnetia.Core
{
    using SMCoreContracts;
    using SnapDrive.Pelnetia.Common.Infrastructure;
    using SnapDrive.Pelnetia.Common.Logging;
    using SnapDrive.Pelnetia.Core.Host;
    using SnapDrive.Pelnetia.Core.Storage;
    using SnapDrive.Resources;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using HostUtilities = SnapDrive.HostUtilities;
    using SnapDriveContracts = SMCoreContracts;

    /// <summary>
    /// Class for provisioning
    /// </summary>
    public class ProvisioningManager : SDProvisioningManagement
    {
        private static HostUtilities.File.File.VerboseCallbackType rx;
        #region Implementation of SDProvisioningManagement
        /// <summary>
        /// Provisions the CIFS Share.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>provision response</returns>
        public ProvisionCIFSShareResponse ProvisionCIFSShare(ProvisionCIFSShareRequest request)
        {
            ProvisionCIFSShareResponse response = null;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                // The validated settings drive both the event log entry and the provisioning call,
                // so a validation exception skips the event and goes straight to the catch.
                CIFSShareSettings settings = CIFSShareProvisioningManager.ValidateRequest(request);

                PelnetiaLogger.LogEvent(
                    EventLogEntryType.Information,
                    EventIdentifier.PROVISIONCIFS,
                    EventSubIdentifier.NONE,
                    settings.StorageSystem,
                    settings.CIFSServer,
                    settings.Path);

                // The response comes either from ProvisionShare or, on any exception, from
                // ProcessError; nothing else assigns it.
                response = CIFSShareProvisioningManager.ProvisionShare(settings);

                // track the feature usage. 
                if (response != null && response.Result != null &&
                    response.Result.SDError == (int)Code.NoError &&
                    response.Share != null)
                {
                    UsageManager.TrackFeature(UsageManager.Feature.ProvisionShare);
                }
            }
            catch (Exception ex)
            {
                response = CIFSShareProvisioningManager.ProcessError(ex);
            }
            finally
            {
                // Job logging is ended after the function-end entry, on both the success and the
                // error path.
                PelnetiaLogger.LogEndFunction();
                PelnetiaLogger.EndJobLogging();
            }

            return response;
        }

        /// <summary>
        /// Provisions the logical volume.
        /// </summary>
        /// <param name="request">The volume request.</param>
        /// <returns>Prosion volume response</returns>
        public ProvisionVolumeResponse ProvisionVolume(ProvisionVolumeRequest request)
        {
            ProvisionVolumeResponse response = null;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                PelnetiaLogger.LogTrace("Provisioning the share", null, null);

                // The settings returned by validation, not the raw request, are what
                // ProvisionVolume receives.
                VolumeSettings settings = VolumeProvisioningManager.ValidateRequest(request);

                response = VolumeProvisioningManager.ProvisionVolume(settings);
            }
            catch (Exception ex)
            {
                response = VolumeProvisioningManager.ProcessError(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Removes the CIFS share.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>SDGetRemoveCIFSShareResponse</returns>
        public SDGetRemoveCIFSShareResponse RemoveCIFSShare(SDGetRemoveCIFSShareRequest request)
        {
            SDGetRemoveCIFSShareResponse response = null;

            try
            {
                PelnetiaLogger.LogBeginFunction();
                // The return value is not kept and the request goes to RemoveCIFSShare unchanged,
                // so this call matters only for its side effects or for throwing, which the catch
                // turns into a remove-error response.
                CIFSShareProvisioningManager.ValidateRequest(request);
                PelnetiaLogger.LogTrace("Removing the cifs shares", null, null);

                response = CIFSShareProvisioningManager.RemoveCIFSShare(request);
            }
            catch (Exception ex)
            {
                response = CIFSShareProvisioningManager.ProcessRemoveError(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
                PelnetiaLogger.EndJobLogging();
            }

            return response;
        }

        /// <summary>
        /// Removes the volume.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>SDGetRemoveVolumeResponse</returns>
        public SDGetRemoveVolumeResponse RemoveVolume(SDGetRemoveVolumeRequest request)
        {
            SDGetRemoveVolumeResponse response = null;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                VolumeProvisioningManager.ValidateRequest(request);

                // The deletion-request event is written before the SnapMirror check, so a blocked
                // deletion still leaves this entry followed by a failure entry from the finally
                // block.
                PelnetiaLogger.LogEvent(EventLogEntryType.Information, EventIdentifier.DELVOL, EventSubIdentifier.NONE, request.Name);

                // verify that this volume as no snapmirror relationship, we do not allow for deletion of snapmirror volumes.
                StorageSystemSnapMirrorInfoList storageSystemsSnapMirrorInfoList = SnapMirrorHelper.GetStorageSystemSnapMirrorInfoList();

                // The list is filtered by the request's storage system and volume name only when
                // it holds entries; a null or empty list is kept as it is and checked below.
                if (storageSystemsSnapMirrorInfoList != null &&
                    storageSystemsSnapMirrorInfoList.StorageSystemSnapMirrorList != null &&
                    storageSystemsSnapMirrorInfoList.StorageSystemSnapMirrorList.Count() > 0)
                {
                    // passed systems are filers
                    storageSystemsSnapMirrorInfoList = storageSystemsSnapMirrorInfoList.GetSnapMirrorInfo(request.StorageSystem, request.Name, true);
                }

                // Check if any vserver snapmirror information exists 
                StorageSystemSnapMirrorInfoList vServerStorageSystemsSnapMirrorInfoList = SnapMirrorHelper.GetStorageSystemSnapMirrorInfoList();
                // A second list is fetched through the same helper and filtered the same way, and
                // either list can block the deletion.
                if (vServerStorageSystemsSnapMirrorInfoList != null && vServerStorageSystemsSnapMirrorInfoList.StorageSystemSnapMirrorList != null &&
                vServerStorageSystemsSnapMirrorInfoList.StorageSystemSnapMirrorList.Count() > 0)
                {
                    vServerStorageSystemsSnapMirrorInfoList = vServerStorageSystemsSnapMirrorInfoList.GetSnapMirrorInfo(request.StorageSystem, request.Name, true);
                }

                // If either filtered list still reports entries, the volume is not deleted; the
                // exception thrown here is logged, caught by the catch below and returned as a
                // ProcessRemoveError response.
                if ((storageSystemsSnapMirrorInfoList != null && storageSystemsSnapMirrorInfoList.GetSnapMirrorInfo().Count > 0) ||
                (vServerStorageSystemsSnapMirrorInfoList != null && vServerStorageSystemsSnapMirrorInfoList.GetSnapMirrorInfo().Count > 0))
                {
                    PelnetiaException nsfex = new PelnetiaException(string.Format(SDResources.VOLUMEDEL_IS_SNAPMIRR, request.Name));
                    PelnetiaLogger.LogError(nsfex);
                    throw nsfex;
                }

                PelnetiaLogger.LogTrace("Removing the volume", null, null);
                response = VolumeProvisioningManager.DeleteVolume(request);
            }
            catch (Exception ex)
            {
                response = VolumeProvisioningManager.ProcessRemoveError(ex);
            }
            finally
            {
                // The finally block relies on both DeleteVolume and ProcessRemoveError returning a
                // response with a non-null Result, since it reads SDError on every path.
                if (response.Result.SDError == (int)Code.NoError)
                {
                    PelnetiaLogger.LogEvent(EventLogEntryType.Information, EventIdentifier.DELVOL, EventSubIdentifier.DELVOL_SUCCESS, request.Name);
                }
                else
                {
                    // The failure event records the volume name, storage system, numeric error
                    // code and message, so a SnapMirror refusal and a failed delete both appear
                    // here.
                    PelnetiaLogger.LogEvent(
                        EventLogEntryType.Error,
                        EventIdentifier.DELVOL,
                        EventSubIdentifier.DELVOL_FAIL,
                        request.Name,
                        request.StorageSystem,
                        response.Result.SDError.ToString(),
                        response.Result.Message);
                }

                // Unlike the CIFS methods, this one does not end job logging.
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Gets the Volumes.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>GetVolumesResponse</returns>
        public GetVolumesResponse GetVolumes(GetVolumesRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Returning from inside the try still runs the finally block, so the end-function
                // entry is logged on success too.
                return StorageServiceProviderFactory.VolumeManagementServiceProvider.GetVolumes(request);
            }
            catch (Exception ex)
            {
                // On failure the error code is fixed at -1 and the raw exception message is
                // returned; the exception itself is not logged here.
                GetVolumesResponse response = new GetVolumesResponse();
                response.Result = new SDMessage();
                response.Result.SDError = -1;
                response.Result.Message = ex.Message;
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Starts the space reclaimation.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Space reclamation response</returns>
        public SpaceReclamationResponse StartSpaceReclaimation(SpaceReclamationRequest request)
        {
            // success as default
            var response = new SpaceReclamationResponse();
            // The constructor is relied on to create Result; OK stays as the code unless the catch
            // replaces Result.
            response.Result.SDError = (int)Code.OK;
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Because && binds tighter than ||, this rejects a null request, or one with an
                // empty Path and no VdsId; an empty Path with a VdsId set passes.
                if (request == null || string.IsNullOrEmpty(request.Path) && request.VdsId == null)
                {
                    PelnetiaException ex = new PelnetiaException("Invalid input for space reclamation", SDResources.BACKUPHE_PLEASECHEC_339);
                    PelnetiaLogger.LogError(ex);
                    throw ex;
                }

                HostUtilities.File.File file;

                // When both VdsId and Path are given, the VDS volume wins and Path is ignored.
                if (request.VdsId.HasValue)
                {
                    var vdsService = HostUtilities.Vds.VdsService.GetVdsService();
                    HostUtilities.Vds.VdsVolume volume = vdsService.GetVolume(request.VdsId.Value);
                    // Only the first GUID path of the volume is used, so the volume is expected to
                    // have at least one.
                    var guidPaths = volume.GetVolumeGuidPaths();

                    file = new HostUtilities.File.File(guidPaths[0]);
                }
                else
                {
                    // ensure that teh path does end with backslash so that we query only the volume infomation, which needs physical path.
                    request.Path = SnapDrive.Pelnetia.Common.Infrastructure.Utils.PathUtils.AddSlashForMountPointPath(new List<string> { request.Path }).First();
                    file = new HostUtilities.File.File(request.Path);
                }

                // The physical disk information decides below whether the cluster shared volume or
                // the regular reclaim routine runs.
                var ssmFileVolumeInfo = file.GetFilePhysicalDiskInfo();

                PelnetiaLogger.LogTrace(string.Format("Starting space reclamation on {0}", file.FilePath));

                // The callback is set before reclaiming so that verbose progress messages from the
                // reclaim calls are written to the log as info entries.
                file.VerboseCallback = (string message) =>
                {
                    PelnetiaLogger.LogInfo(message);
                };
                // quick reclaim the volume
                if (ssmFileVolumeInfo.IsClusterSharedVolume)
                {
                    // UnmapSize is passed straight through to both reclaim routines without checks
                    // here.
                    file.QuickReclaimClusterSharedVolume(request.UnmapSize);
                }
                else
                {
                    file.QuickReclaimVolume(request.UnmapSize);
                }

                // The success message is set only after the reclaim call returns; any exception
                // from it leaves the message unset and goes to the catch.
                response.Result.Message = string.Format("Succesfully reclaimed space on {0}", file.FilePath);
            }
            catch (Exception ex)
            {
                // The exception is converted to the response's result and its message is logged;
                // returning from the catch still runs the finally block.
                response.Result = ex.ToSDMessage();
                PelnetiaLogger.LogError(response.Result.Message);
                return response;
            }
            finally
            {
                // Job logging is closed here on both the success and the error path.
                PelnetiaLogger.LogEndFunction();
                PelnetiaLogger.EndJobLogging();
            }

            return response;
        }

        /// <summary>
        /// Lists the Qtrees of a volume
        /// </summary>
        /// <param name="request">request</param>
        /// <returns>Qtree Details</returns>
        public GetQtreesResponse GetQtrees(GetQtreesRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Errors from the provider, including any thrown while resolving it from the
                // factory, are caught below.
                return StorageServiceProviderFactory.VolumeManagementServiceProvider.GetQtrees(request);
            }
            catch (Exception ex)
            {
                // As in GetVolumes, failure yields SDError -1, but here the exception message is
                // wrapped in the qtree query failure resource text.
                GetQtreesResponse response = new GetQtreesResponse();
                response.Result = new SDMessage();
                response.Result.SDError = -1;
                response.Result.Message = string.Format(SDResources.QTREE_FAILEDTOQUERYINFO, ex.Message);
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        #endregion
    }
}

/*
 * Finds where a primary LUN, volume or directory's snapshot can be reached on its replication
 * secondaries, and reads SnapMirror state. GetSecondary classifies the resource with
 * GetStorageResourceType and works out the primary storage system and volume. It then asks
 * StorageHelper for the matching secondary snapshots. GetSecondaryLocation turns each returned
 * locator into a secondary access path, built from the locator's own system and volume names.
 * GetSnapmirrorStatus fetches relationship status for one volume, and
 * FilterSnapmirrorRelationships narrows that response to one relationship type.
 */
using SMCoreContracts;
using SnapDrive.Pelnetia.ServiceProviders;
using SnapManager.Rbac.Common;
using SnapMgrContracts;
using SnapMgrHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SnapMgrCoreService.Workflows.Activities
{
    /// <summary>
    /// Static, so GetSecondary can be called as an extension method on any SDStorageResource.
    /// </summary>
    public static class ReplicationHelper
    {
        const string AlphaNumeric_Regex = @"[a-zA-Z0-9_]*";
        /// <summary>
        /// Created once, when the class is first used, and shared by every caller in the process;
        /// the property below only returns it and never replaces it.
        /// </summary>
        private static SnapMirrorCompletionMonitor snapmirrorMonitor = new SnapMirrorCompletionMonitor();

        public static SnapMirrorCompletionMonitor SnapMirrorCompletionMonitor
        {
            get
            {
                return snapmirrorMonitor;
            }
        }

        /// <summary>
        /// The returned SMResult is created empty. Errors reach the caller as a plain Exception
        /// that carries the inner message. The secondary locators come back through the out
        /// parameter, and snapshotVersionUuid and snapshotName go unchanged to the secondary
        /// lookup.
        /// </summary>
        public static SMResult GetSecondary(this SDStorageResource sdStorageResource, string snapshotVersionUuid, string snapshotName, SmUserOperationContext context, out List<SnapshotLocator> secondarySnapshotLocatorList, SmRequest request)
        {
            SMResult result = new SMResult();
            // Stays null if anything before the lookup throws, and the finally block below relies
            // on that to produce an empty list.
            SDStorageSnapshot[] storageSnapshotArray = null;
            string primaryLocation = string.Empty;

            try
            {
                LogUtility.WriteLog("Begin GetSecondary");

                string sourceStorageSystemName = string.Empty;
                string sourceStorageVolumeName = string.Empty;

                string lunPath = string.Empty;
                string viserverName = string.Empty;

                // A resource that classifies as None matches no case below, so the lookup runs
                // with empty vserver and volume names.
                SmStorageResource resourceType = GetStorageResourceType(sdStorageResource);

                switch (resourceType)
                {
                    case SmStorageResource.SDStorageSystemLUN:
                        {
                            primaryLocation = sdStorageResource.ResourceName;
                            LogUtility.WriteLog("GetSecondary(SDStorageSystemLUN) - Primay Location: " + primaryLocation);

                            // For a LUN, the vserver and LUN path are parsed out of the resource
                            // name. Volumes and directories expose them through their own
                            // accessors instead.
                            UtilityHelper.ParseFilerAndLunPath(primaryLocation, out viserverName, out lunPath);
                            LogUtility.WriteLog("GetSecondary(SDStorageSystemLUN) - Primay Vserver Name: " + viserverName);
                            LogUtility.WriteLog("GetSecondary(SDStorageSystemLUN) - Primay Lun Path: " + lunPath);
                            
                            // The volume is derived from the LUN path because a LUN resource
                            // carries no separate volume accessor here.
                            sourceStorageVolumeName = UtilityHelper.GetVolumeNameFromLunPath(lunPath);
                            LogUtility.WriteLog("GetSecondary(SDStorageSystemLUN) - Primay Volume Name: " + sourceStorageVolumeName);
                        }
                        break;
                    case SmStorageResource.SDStorageVolume:
                        {
                            primaryLocation = sdStorageResource.ResourceName;
                            LogUtility.WriteLog("GetSecondary(SDStorageVolume) - Primay Location: " + primaryLocation);

                            // The cast cannot fail, because GetStorageResourceType returns
                            // SDStorageVolume only for that exact runtime type; the same holds for
                            // the directory cast below.
                            var volume = (SDStorageVolume)sdStorageResource;
                            viserverName = volume.GetStorageSystem();
                            LogUtility.WriteLog("GetSecondary(SDStorageVolume) - Primay Vserver Name: " + viserverName);

                            sourceStorageVolumeName = volume.GetStorageVolume();
                            LogUtility.WriteLog("GetSecondary(SDStorageVolume) - Primay Volume Name: " + sourceStorageVolumeName);
                        }
                        break;
                    case SmStorageResource.SDStorageSystemDirectory:
                        {
                            primaryLocation = sdStorageResource.ResourceName;
                            LogUtility.WriteLog("GetSecondary(SDStorageSystemDirectory) - Primay Location: " + primaryLocation);

                            var directory = (SDStorageSystemDirectory)sdStorageResource;
                            viserverName = directory.GetStorageSystem();
                            LogUtility.WriteLog("GetSecondary(SDStorageSystemDirectory) - Primay Vserver Name: " + viserverName);
                            
                            sourceStorageVolumeName = directory.GetStorageVolume();
                            LogUtility.WriteLog("GetSecondary(SDStorageSystemDirectory) - Primay Volume Name: " + sourceStorageVolumeName);
                        }
                        break;
                }

                // Sends the primary vserver and volume, together with the snapshot identifiers, to
                // the shared storage helper, which returns the secondary copies as an array.
                storageSnapshotArray = SnapMgrCoreService.Workflows.Common.StorageHelper.GetSecondarySnapshots(viserverName, sourceStorageVolumeName, snapshotVersionUuid,
                  snapshotName, context, request);

                LogUtility.WriteLog("Completed GetSecondary");
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog(eLogLevel.Error, "GetSecondary  failed " + ex.Message + " trace " + ex.StackTrace);
                // Only the message is carried over, so the original exception type and stack trace
                // survive only in the error log written above.
                throw new Exception("GetSecondary failed with error "+ ex.Message);
            }
            finally
            {
                // Runs whether or not the lookup threw, so the out parameter is assigned before
                // any exception leaves the method. When the lookup never returned, the array is
                // null and the list is empty.
                secondarySnapshotLocatorList = GetSecondaryLocation(storageSnapshotArray, sdStorageResource, primaryLocation);
            }

            return result;
        }

        /// <summary>
        /// Rebuilds each secondary snapshot's locator so that its AccessPoint names the same kind
        /// of resource on the secondary and keeps the primary's ResourceType. Null or empty input
        /// gives an empty list. A resource that classifies as None adds no entry, and neither does
        /// a LUN location with fewer than two slash-separated parts.
        /// </summary>
        private static List<SnapshotLocator> GetSecondaryLocation(SDStorageSnapshot[] sdStorageSnapshotList, 
            SDStorageResource sdStorageResource, string primaryLocation)
        {
            List<SnapshotLocator> snapshotLocatorList = new List<SnapshotLocator>();

            try
            {
                if (sdStorageSnapshotList != null && sdStorageSnapshotList.Count() > 0)
                {
                    foreach (SDStorageSnapshot obj in sdStorageSnapshotList)
                    {
                        // The locator's AccessPoint is replaced with a new resource rather than
                        // edited, so nothing from the snapshot's original access point is kept
                        // except what is copied in below.
                        SnapshotLocator loc = obj.Snapshot;
                        loc.AccessPoint = new SDStorageResource();
                        loc.AccessPoint.ResourceType = sdStorageResource.ResourceType;
                        string lunPath = string.Empty;

                        // Only the LUN branch uses these segments, to carry the LUN's path within
                        // the volume over to the secondary.
                        string[] primaryLocationSplit = primaryLocation.Split("/".ToCharArray());

                        // Classification depends only on the primary resource, so every snapshot
                        // in the array takes the same branch.
                        SmStorageResource resourceType = GetStorageResourceType(sdStorageResource);

                        switch (resourceType)
                        {
                            case SmStorageResource.SDStorageSystemLUN:
                                {
                                    if (primaryLocationSplit.Length < 2)//minmium 2 entries required
                                        continue;
                                    string storageSystemName = string.Empty;
                                    var sdStorageSystemLUN = sdStorageResource as SDStorageSystemLUN;

                                    if (sdStorageSystemLUN != null)
                                    {
                                        storageSystemName = sdStorageSystemLUN.GetStorageSystem();
                                    }
                                    //1. 192.168.101.94
                                    //2. vol
                                    //3. SQLServer_TLV_Vol
                                    //4. SQLServer_TLV_LUN1DB2.lun
                                    lunPath = string.Join("/", primaryLocationSplit, 3, primaryLocationSplit.Length - 3);
                                    // For a primary of svm1:/vol/vol1/dir/lun1, the split gives
                                    // svm1:, vol, vol1, dir and lun1. Joining from index 3 keeps
                                    // dir/lun1, which is appended to the locator's secondary
                                    // names, for example svm2:/vol/vol1_dst/dir/lun1.
                                    loc.AccessPoint.ResourceName = string.Format("{0}:/vol/{1}/{2}",
                                        loc.StorageSystemName, loc.StorageVolumeName, lunPath);
                                    snapshotLocatorList.Add(loc);

                                    LogUtility.WriteLog("GetSecondaryLocation(SDStorageSystemLUN) - Resource Name: " + loc.AccessPoint.ResourceName);
                                    LogUtility.WriteLog("GetSecondaryLocation(SDStorageSystemLUN) - Resource Type: " + loc.AccessPoint.ResourceType);
                                    LogUtility.WriteLog("GetSecondaryLocation(SDStorageSystemLUN) - Snapshot Name: " + loc.SnapshotName);
                                    LogUtility.WriteLog("GetSecondaryLocation(SDStorageSystemLUN) - Snapshot Version Uuid: " + loc.VersionUuid);
                                    LogUtility.WriteLog("GetSecondaryLocation(SDStorageSystemLUN) - Storage System Name: " + loc.StorageSystemName);
                                    LogUtility.WriteLog("GetSecondaryLocation(SDStorageSystemLUN) - Storage Volume Name: " + loc.StorageVolumeName);
                                }
                                break;
                            case SmStorageResource.SDStorageVolume:
                                {
                                    string storageSystemName = string.Empty;
                                    var volume = sdStorageResource as SDStorageVolume;

                                    if (volume != null)
                                    {
                                        storageSystemName = volume.GetStorageSystem();
                                    }

                                    // A volume maps to the root of the secondary volume named by
                                    // the locator; no path below it is added.
                                    loc.AccessPoint.ResourceName = string.Format("{0}:/vol/{1}",
                                        loc.StorageSystemName, loc.StorageVolumeName);
                                    snapshotLocatorList.Add(loc);

                                    LogUtility.WriteLog("GetSecondaryLocation(SDStorageVolume) - Resource Name: "+ loc.AccessPoint.ResourceName);
                                    LogUtility.WriteLog("GetSecondaryLocation(SDStorageVolume) - Resource Type: " + loc.AccessPoint.ResourceType);
                                    LogUtility.WriteLog("GetSecondaryLocation(SDStorageVolume) - Snapshot Name: " + loc.SnapshotName);
                                    LogUtility.WriteLog("GetSecondaryLocation(SDStorageVolume) - Snapshot Version Uuid: " + loc.VersionUuid);
                                    LogUtility.WriteLog("GetSecondaryLocation(SDStorageVolume) - Storage System Name: " + loc.StorageSystemName);
                                    LogUtility.WriteLog("GetSecondaryLocation(SDStorageVolume) - Storage Volume Name: " + loc.StorageVolumeName);
                                }
                                break;
                            case SmStorageResource.SDStorageSystemDirectory:
                                {
                                    string storageSystemName = string.Empty;
                                    var sdStorageVolume = sdStorageResource as SDStorageSystemDirectory;

                                    if (sdStorageVolume != null)
                                    {
                                        storageSystemName = sdStorageVolume.GetStorageSystem();
                                    }

                                    // A directory's path inside its volume is not carried over, so
                                    // the access point is the whole secondary volume, the same as
                                    // in the volume case.
                                    loc.AccessPoint.ResourceName = string.Format("{0}:/vol/{1}",
                                        loc.StorageSystemName, loc.StorageVolumeName);
                                    snapshotLocatorList.Add(loc);

                                    LogUtility.WriteLog("GetSecondaryLocation(SDStorageSystemDirectory) - Resource Name: " + loc.AccessPoint.ResourceName);
                                    LogUtility.WriteLog("GetSecondaryLocation(SDStorageSystemDirectory) - Resource Type: " + loc.AccessPoint.ResourceType);
                                    LogUtility.WriteLog("GetSecondaryLocation(SDStorageSystemDirectory) - Snapshot Name: " + loc.SnapshotName);
                                    LogUtility.WriteLog("GetSecondaryLocation(SDStorageSystemDirectory) - Snapshot Version Uuid: " + loc.VersionUuid);
                                    LogUtility.WriteLog("GetSecondaryLocation(SDStorageSystemDirectory) - Storage System Name: " + loc.StorageSystemName);
                                    LogUtility.WriteLog("GetSecondaryLocation(SDStorageSystemDirectory) - Storage Volume Name: " + loc.StorageVolumeName);
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog(eLogLevel.Error, "GetSecondaryLocation  failed " + ex.Message + " trace " + ex.StackTrace);
                // Wrapped the same way as in GetSecondary, so only the message reaches the caller
                // and the stack trace is kept only in the log.
                throw new Exception("GetSecondaryLocation failed with error " + ex.Message);
            }

            return snapshotLocatorList;
        }

        /// <summary>
        /// The type checks compare exact runtime types, so a subclass of these three types is not
        /// matched by them. Any resource whose ResourceType is SDStorageLunPath then counts as a
        /// LUN, and everything else is None.
        /// </summary>
        public static SmStorageResource GetStorageResourceType(SDStorageResource sdStorageResource)
        {
            if (sdStorageResource.GetType() == typeof(SDStorageSystemLUN))
            {
                return SmStorageResource.SDStorageSystemLUN;
            }
            else if (sdStorageResource.GetType() == typeof(SDStorageVolume))
            {
                return SmStorageResource.SDStorageVolume;
            }
            else if (sdStorageResource.GetType() == typeof(SDStorageSystemDirectory))
            {
                return SmStorageResource.SDStorageSystemDirectory;
            } 
            else if (sdStorageResource.ResourceType.Equals(ResourceType.SDStorageLunPath))
            {
                return SmStorageResource.SDStorageSystemLUN;
            }

            return SmStorageResource.None;
        }

        /// <summary>
        /// Asks the remote provider for the SnapMirror status of a single storage system and
        /// volume. The out response is whatever the provider returned, even when the result is
        /// marked failed. A null response, or a message whose SDError is not Success, sets
        /// GenericError with the source system and volume named in the text. A response without a
        /// Message counts as success.
        /// </summary>
        public static SMResult GetSnapmirrorStatus(string storageName, string volumeName, SmRequest request, out SDSnapmirrorGetStatusResponse response)
        {
            var result = new SMResult();

            var smGetMirrorStatusRequest = new SDSnapmirrorGetStatusRequest
                                               {
                                                   UserOperationContext = request.UserOperationContext
                                               };

            var volume = new StorageVolume
                             {
                                 StorageVolumeName = volumeName,
                                 StorageSystemName = storageName
                             };

            smGetMirrorStatusRequest.StorageVolumes = new[] { volume };

            // The job is attached only when the request carries one; otherwise the status request
            // goes out without it.
            if (request != null && request.Job != null)
            {
                smGetMirrorStatusRequest.Job = request.Job;
            }

            // A new provider is created on every call; no provider instance is kept between calls.
            var providers = new SDSnapRemoteServiceProvider();
            
            response = providers.SDSnapmirrorGetStatus(smGetMirrorStatusRequest);

            var errorMsg = string.Empty;

            if (response == null)
            {
                errorMsg = string.Format("Unable to find SnapMirror destination(s) for source {0}:{1}", storageName, volumeName);
            }
            else if (response.Message != null && response.Message.SDError != SDApiError.Success)
            {
                errorMsg = string.Format("Unable to find SnapMirror destination(s) for source {0}:{1} - {2}",
                    storageName, volumeName, response.Message.Message);
            }

            if (!string.IsNullOrEmpty(errorMsg))
            {
                result.Set(SMErrorCode.GenericError, errorMsg);
            }

            return result;
        }

        /// <summary>
        /// Flattens every volume's relationship statuses into one sequence, keeps those whose
        /// SnapMirrorRelationshipType equals mirrorType, and returns the relationships themselves.
        /// For example, two volumes holding two and one relationships, with one of the three
        /// matching, give a list of one. No match gives an empty list.
        /// </summary>
        public static List<SnapMirrorRelationship> FilterSnapmirrorRelationships(SDSnapmirrorGetStatusResponse getMirrorStatusResponse, string mirrorType)
        {
            var storageSystemVolumeSnapMirrorStatuses = getMirrorStatusResponse.StorageVolumeSnapMirrorStatus
                                                                               .SelectMany(
                                                                                   (volumeStatus) =>
                                                                                   volumeStatus.SnapMirrorRelationshipStatus,
                                                                                   (
                                                                                   volumeStatus,
                                                                                   relationshipStatus) =>
                                                                                   new
                                                                                       {
                                                                                           volumeStatus,
                                                                                           relationshipStatus
                                                                                       })
                                                                               .Where(c => c.relationshipStatus.SnapMirrorRelationshipType.Equals(mirrorType))
                                                                               .Select(c => c.relationshipStatus.SnapMirrorRelationship).ToList();

            // The count is logged at verbose level only, so an empty result is visible in the log
            // without being treated as an error.
            LogUtility.WriteLog(eLogLevel.Verbose, string.Format("Found '{0}' mirror(s) of type '{1}'.", storageSystemVolumeSnapMirrorStatuses.Count, mirrorType));

            return storageSystemVolumeSnapMirrorStatuses;
        }
    }
}

/*
 * Gathers SnapMirror relationship status for a get-status request and merges the results of
 * several enumeration tasks into one response. GetSnapMirrors is the per-task body. It takes an
 * untyped input and stores its request base in thread-local storage. In "Cluster" mode it calls
 * GetMirrors, which reads the registered systems' mirror info once and builds per-volume status,
 * either for everything or per vserver group. In "Classic" mode it forwards the request to a local
 * service over a channel. GenerateResponse then flattens the tasks' bags into one result, and
 * GenerateErrorResponse turns an exception into a failure response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Resources;
using SnapDrive.Proxy;
using System.Threading.Tasks;
using System.Collections.Concurrent;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// All members are static, and the only state they share is the thread-local request base that
    /// GetSnapMirrors sets before any lookup runs.
    /// </summary>
    public class GetSnapMirrorStatusHelper
    {
        /// <summary>
        /// Validate the input
        /// </summary>
        /// <param name="request">Request</param>
        public static void ValidateRequest(SDSnapmirrorGetStatusRequest request)
        {
            // Nothing is rejected here: the method only logs whether every relationship or a
            // listed set will be enumerated, and the try/finally keeps the begin and end log
            // entries paired.
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // A null request, a null volume list and an empty volume list all mean the same
                // thing downstream: enumerate every relationship.
                if (request == null || request.StorageVolumes == null || request.StorageVolumes.Count() <= 0)
                {
                    PelnetiaLogger.LogTrace("No storage volumes specified. All the snapmirror relationships will be enumerated");
                    return;
                }

                // The empty check above matters because Aggregate without a seed throws on an
                // empty sequence; volumes A and B give the text "A,B".
                string volumeList = request.StorageVolumes.Select(volume => volume.ToString()).Aggregate((vol, volAppend) => vol + "," + volAppend);

                PelnetiaLogger.LogTrace(String.Format("Snapmirror relationships will be enumerated for request : {0}", volumeList));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Get Snap Mirror status for all storage system and storage volumes defined in the request
        /// </summary>
        /// <param name="inputData">Request base data</param>
        /// <returns>List of responses</returns>
        public static ConcurrentBag<SDSnapmirrorGetStatusResponse> GetSnapMirrors(object inputData)
        {
            // The bag is created before the try so that every exit returns a bag, including null
            // input and caught exceptions; it is empty unless a response was produced.
            ConcurrentBag<SDSnapmirrorGetStatusResponse> responseList = new ConcurrentBag<SDSnapmirrorGetStatusResponse>();

            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Null input, or input of any other type, yields an empty bag, and
                // GenerateResponse counts an empty bag as a failed task.
                GetMirrorInputData getMirrorTaskInput = inputData as GetMirrorInputData;
                if (getMirrorTaskInput == null)
                {
                    PelnetiaLogger.LogTrace("Error: Getting Mirror task input data is null.");
                    return responseList;
                }

                //For nested APIs to consume.
                ThreadLocalStorage.SetSmRequestBase(getMirrorTaskInput.RequestBase);


                // The mode comparison is exact and case-sensitive; for any other mode value the
                // response stays null and nothing is added to the bag.
                SDSnapmirrorGetStatusResponse response = null;
                if (getMirrorTaskInput.Mode == "Cluster")
                {
                    PelnetiaLogger.LogTrace("Enumerating snapmirror relationships..");
                    {
                        // GetMirrors rethrows its failures as PelnetiaException; they reach the
                        // outer catch, which only logs, so the bag comes back empty.
                        response = GetMirrors(getMirrorTaskInput.storageVolumes);
                    }
                    PelnetiaLogger.LogTrace("Enumerating snapmirror relationships - Done");
                    if (response != null && response.StorageVolumeSnapMirrorStatus != null)
                    {
                        PelnetiaLogger.LogTrace(String.Format("Mirrors on C-Mode: {0}",
                            response.StorageVolumeSnapMirrorStatus.Length));
                    }
                }

                else if (getMirrorTaskInput.Mode == "Classic")
                {
                    PelnetiaLogger.LogTrace("Enumerating snapmirror relationships from currentGen SDW..");
                    try
                    {
                        // The channel is opened to the local machine for a single call and
                        // disposed by the using block when the call returns or throws.
                        using (SdChannel<SDSnapRemote_v1_3Channel> currGenChannel = SdProxyFactory.GetSnapRemoteProxy("localhost", 808, "net.tcp://{0}:{1}/SnapDrive/SDSnapRemote/v_1_3"))
                        {
                            // The request is rebuilt from the task's request base and volume list;
                            // a null or empty list again means all relationships.
                            var request = new SDSnapmirrorGetStatusRequest(getMirrorTaskInput.RequestBase);
                            request.StorageVolumes = getMirrorTaskInput.storageVolumes;
                            response = currGenChannel.Proxy.SDSnapmirrorGetStatus(request);
                            PelnetiaLogger.LogTrace("Enumerating snapmirror relationships from currentGen SDW - done");

                            if (response != null)
                            {
                                if (response.Message != null)
                                {
                                    PelnetiaLogger.LogTrace(String.Format("response.Message.SDError: {0}, Message: {1}",
                                        response.Message.SDError, response.Message.Message));
                                }
                                if (response.StorageVolumeSnapMirrorStatus != null)
                                {
                                    PelnetiaLogger.LogTrace(String.Format("Mirrors on 7-Mode/RR C-Mode: {0}",
                                        response.StorageVolumeSnapMirrorStatus.Length));
                                }
                            }
                            else //No response received
                            {
                                PelnetiaLogger.LogTrace("response is null");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        PelnetiaLogger.LogError(String.Format("Catch exception from CurrentGen: {0}", ex.Message));
                        PelnetiaException pelnetiaException = new PelnetiaException(SDResources.ENUMERATION_SNAPMIRROR_RELATIONSHIP_FAILED, ex);

                        // If the failure happened after the call had returned, the received
                        // response is reused and only its Message is replaced, so any status it
                        // already carried stays with the error.
                        if (response == null)
                        {
                            response = new SDSnapmirrorGetStatusResponse();
                        }
                        response.Message = new SDMessage();
                        // The failure is returned as data instead of being thrown, so
                        // GenerateResponse copies this code and text into the merged result.
                        response.Message.SDError = (int)SDErrorMessages.ENUMERATION_SNAPMIRROR_RELATIONSHIP_FAILED;
                        response.Message.Message = pelnetiaException.Message;
                    }
                }
                // Each call adds at most one response, so the bag holds zero or one item.
                if (response != null)
                {
                    responseList.Add(response);
                }
            }
            catch (Exception ex)
            {
                // Exceptions that reach this point are logged and swallowed; the caller sees only
                // an empty bag.
                PelnetiaException pelnetiaEx = new PelnetiaException(SDResources.ENUMERATION_SNAPMIRROR_RELATIONSHIP_FAILED, ex);
                PelnetiaLogger.LogError(pelnetiaEx);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return responseList;
        }

        /// <summary>
        /// Get the Snap Mirror relationships for the specified storage volumes 
        /// </summary>
        /// <param name="volumes">Volumes</param>
        /// <returns>List of mirror responses</returns>
        public static SDSnapmirrorGetStatusResponse GetMirrors(StorageVolume[] volumes)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // The response starts as a success and is downgraded only when a vserver group
                // lookup reports an error.
                SDSnapmirrorGetStatusResponse response = new SDSnapmirrorGetStatusResponse();
                response.Message = new SDMessage();
                response.Message.SDError = 0;
                List<StorageSystemVolumeSnapMirrorStatus> statusList = new List<StorageSystemVolumeSnapMirrorStatus>();

                // The mirror info is fetched once here and reused for every vserver group below.
                StorageSystemSnapMirrorInfoList mirrorInfoList = SnapMirrorHelper.GetStorageSystemSnapMirrorInfoList();
                // When no system has any relationship, a success response with a null status array
                // is returned.
                if (mirrorInfoList == null || mirrorInfoList.StorageSystemSnapMirrorList == null ||
                    mirrorInfoList.StorageSystemSnapMirrorList.Count() <= 0)
                {
                    PelnetiaLogger.LogTrace("No Snapmirror relationships found in the registered storage systems");
                    return response;
                }

                // With no volumes requested, every relationship on every registered system is
                // reported, one entry per distinct source volume.
                if (volumes == null || volumes.Count() <= 0)
                {
                    PelnetiaLogger.LogTrace("All the mirror info will be returned");
                    statusList = GetSnapMirrorRelationships(mirrorInfoList);
                    if (statusList != null)
                    {
                        response.StorageVolumeSnapMirrorStatus = statusList.ToArray();
                    }
                    return response;
                }

                // Group the volumes by storage system/vserver
                Dictionary<string, List<StorageVolume>> vserverVolumes = GroupVserverVolumes(volumes);

                // Each group is looked up separately. An error from one group sets the overall
                // error, but the loop carries on, so other groups' status is still collected.
                foreach (KeyValuePair<string, List<StorageVolume>> vserverVolume in vserverVolumes)
                {
                    List<StorageSystemVolumeSnapMirrorStatus> vserverMirrorStatus = null;

                    SDMessage mirrorResponse = GetSnapMirrorRelationships(vserverVolume.Key, vserverVolume.Value, mirrorInfoList, out vserverMirrorStatus);
                    if (mirrorResponse.SDError != 0)
                    {
                        response.Message.SDError = (int)SnapDriveErrorCode.ENUMERATION_SNAPMIRROR_RELATIONSHIP_FAILED;
                        response.Message.Message = SDResources.ENUMERATION_SNAPMIRROR_RELATIONSHIP_FAILED;
                        if (String.IsNullOrEmpty(mirrorResponse.Message) == false)
                        {
                            // The detail is appended to the resource text with no separator. Each
                            // failing group resets the message first, so only the last failing
                            // group's detail survives.
                            response.Message.Message += mirrorResponse.Message;
                        }                        
                    }
                    if (vserverMirrorStatus != null)
                    {
                        statusList.AddRange(vserverMirrorStatus);
                    }
                }

                // On this path the array is always assigned, possibly empty, whereas the early
                // return above leaves it null.
                if (statusList != null)
                {
                    response.StorageVolumeSnapMirrorStatus = statusList.ToArray();
                }
                return response;
            }
            catch (PelnetiaException pelnetiaEx)
            {
                PelnetiaLogger.LogError(pelnetiaEx);
                // PelnetiaExceptions are logged and rethrown as they are; any other exception is
                // first wrapped with the enumeration-failed resource text.
                throw pelnetiaEx;
            }
            catch (Exception ex)
            {
                PelnetiaException pelnetiaEx = new PelnetiaException(SDResources.ENUMERATION_SNAPMIRROR_RELATIONSHIP_FAILED, ex);
                PelnetiaLogger.LogError(pelnetiaEx);
                throw pelnetiaEx;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// GenerateResponse
        /// </summary>
        /// <returns>response of getmirror task</returns>
        public static SDSnapmirrorGetStatusResponse GenerateResponse(List<Task<ConcurrentBag<SDSnapmirrorGetStatusResponse>>> enumerationTaskList)
        {
            PelnetiaLogger.LogBeginFunction();
            // The merged response starts as NO_ERROR. Every failing task or response overwrites
            // both the code and the message, so the last failure met in task order wins.
            SDSnapmirrorGetStatusResponse snapmirrorGetStatusResponse = new SDSnapmirrorGetStatusResponse();
            snapmirrorGetStatusResponse.Message = new SDMessage();
            snapmirrorGetStatusResponse.Message.SDError = (int)SDErrorMessages.NO_ERROR;

            try
            {
                List<StorageSystemVolumeSnapMirrorStatus> relationsStatus = new List<StorageSystemVolumeSnapMirrorStatus>();
                foreach (Task<ConcurrentBag<SDSnapmirrorGetStatusResponse>> enumerationTask in enumerationTaskList)
                {
                    // An unfinished task, a null result or an empty bag records an error, but the
                    // loop does not skip that task; its result is still read on the next step.
                    if (!enumerationTask.IsCompleted || enumerationTask.Result == null || enumerationTask.Result.Count <= 0)
                    {
                        snapmirrorGetStatusResponse.Message.SDError = (int)SDErrorMessages.ENUMERATION_SNAPMIRROR_RELATIONSHIP_FAILED;
                        snapmirrorGetStatusResponse.Message.Message = "Get mirror status task failed";
                        PelnetiaLogger.LogError("Get mirror status task failed");
                    }

                    // Reading Result of a faulted task throws an AggregateException, which ends in
                    // the catch below and is rethrown wrapped in a PelnetiaException.
                    List<SDSnapmirrorGetStatusResponse> responses = enumerationTask.Result.ToList();
                    foreach (SDSnapmirrorGetStatusResponse response in responses)
                    {
                        // A response with a null Message is ignored entirely, even if it carries
                        // status entries.
                        if (response.Message != null)
                        {
                            if (response.Message.SDError == (int)SDErrorMessages.NO_ERROR)
                            {
                                // Only successful responses contribute status entries; a failed
                                // response contributes just its error code and text.
                                if (response.StorageVolumeSnapMirrorStatus != null && response.StorageVolumeSnapMirrorStatus.Length > 0)
                                {
                                    // Check if the SnapMirrorRelationshipStatus is null. If so, filter and drop it..
                                    IEnumerable<StorageSystemVolumeSnapMirrorStatus> filteredSnapMirrorStatus = response.StorageVolumeSnapMirrorStatus.Select(
                                        mirrorStatus => mirrorStatus
                                        ).Where<StorageSystemVolumeSnapMirrorStatus>(
                                        mirrorStatus => (mirrorStatus.SnapMirrorRelationshipStatus != null && mirrorStatus.SnapMirrorRelationshipStatus.Length > 0));

                                    // An entry whose relationship status is null or empty is
                                    // dropped together with its per-entry message. So a volume
                                    // marked "no SnapMirror found" upstream does not reach the
                                    // merged array.
                                    if (filteredSnapMirrorStatus != null && filteredSnapMirrorStatus.Count() > 0)
                                    {
                                        relationsStatus.AddRange(filteredSnapMirrorStatus);
                                    }
                                }
                            }
                            else
                            {
                                snapmirrorGetStatusResponse.Message.SDError = response.Message.SDError;
                                snapmirrorGetStatusResponse.Message.Message = response.Message.Message;
                                PelnetiaLogger.LogError(response.Message.Message);
                            }
                        }
                    }
                }

                // The array is always set, possibly empty, even when an error has been recorded.
                snapmirrorGetStatusResponse.StorageVolumeSnapMirrorStatus = relationsStatus.ToArray();
                PelnetiaLogger.LogTrace(String.Format("StorageVolumeSnapMirrorStatus.Count = {0}", snapmirrorGetStatusResponse.StorageVolumeSnapMirrorStatus.Length));

                return snapmirrorGetStatusResponse;
            }
            catch (Exception ex)
            {
                // Any exception raised while merging is wrapped, logged and rethrown, so the
                // caller gets no partial result.
                PelnetiaException pelnetiaEx = new PelnetiaException(SDResources.ENUMERATION_SNAPMIRROR_RELATIONSHIP_FAILED, ex);
                PelnetiaLogger.LogError(pelnetiaEx);
                throw pelnetiaEx;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// GenerateErrorResponse
        /// </summary>
        /// <returns>Error response of getmirror task</returns>
        public static SDSnapmirrorGetStatusResponse GenerateErrorResponse(Exception ex)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // The response carries no status array; only its Message is filled.
                SDSnapmirrorGetStatusResponse response = new SDSnapmirrorGetStatusResponse();

                PelnetiaException pelnetiaException = ex as PelnetiaException;
                if (pelnetiaException != null)
                {
                    // An PelnetiaException is used as the message itself, so its own error code is
                    // kept. The log hint below is then appended to that exception's Message.
                    response.Message = pelnetiaException;
                }
                else
                {
                    // Exceptions that are not PelnetiaExceptions are reported under the generic
                    // unrecognized code rather than the enumeration-failed code.
                    // GetErrorDescription supplies their description on a second line.
                    response.Message = new SDMessage();
                    response.Message.SDError = (int)SDErrorMessages.SD_ERROR_UNRECOGNIZED;
                    response.Message.Message = SDResources.ENUMERATION_SNAPMIRROR_RELATIONSHIP_FAILED + Environment.NewLine + PelnetiaException.GetErrorDescription(ex, false);
                }
                // In both branches the message ends with a line pointing to the logs; for a
                // PelnetiaException this alters that exception object's own Message.
                response.Message.Message += Environment.NewLine + SDResources.CHECK_LOGS;

                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Get the Snap Mirror relationships for all volumes
        /// </summary>
        /// <param name="mirrorInfo">mirrorInfo</param>
        /// <returns></returns>
        static private List<StorageSystemVolumeSnapMirrorStatus> GetSnapMirrorRelationships(StorageSystemSnapMirrorInfoList mirrorInfo)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Produces one entry per distinct source volume on each storage system;
                // relationships are grouped by their source side only.
                List<StorageSystemVolumeSnapMirrorStatus> statusList = new List<StorageSystemVolumeSnapMirrorStatus>();

                foreach (StorageSystemSnapMirrorInfo storageSystemSnapMirrorInfo in mirrorInfo.StorageSystemSnapMirrorList)
                {
                    // Null systems and systems without mirrors are skipped silently rather than
                    // reported as entries.
                    if (storageSystemSnapMirrorInfo == null || storageSystemSnapMirrorInfo.SnapMirrorList == null ||
                        storageSystemSnapMirrorInfo.SnapMirrorList.Count <= 0)
                    {
                        PelnetiaLogger.LogTrace("No mirrors");
                        continue;
                    }

                    // With mirrors whose source volumes are vol1, vol1 and vol2, this yields two
                    // entries, and the vol1 entry carries both of its relationships.
                    IEnumerable<string> volumes = storageSystemSnapMirrorInfo.SnapMirrorList.Select(
                        mirror => mirror.SourceVolume).Distinct<string>();
                    if (volumes == null || volumes.Count() <= 0)
                    {
                        PelnetiaLogger.LogTrace("No volumes");
                        continue;
                    }

                    foreach (string itrVolume in volumes)
                    {
                        // The filter rescans the whole mirror list for each distinct volume, so
                        // the cost grows with volumes times mirrors.
                        IEnumerable<SnapMirrorInfo> matchedSnapMirrors = storageSystemSnapMirrorInfo.SnapMirrorList.Select(
                            mirror => mirror).Where(mirror => mirror.SourceVolume == itrVolume);

                        StorageSystemVolumeSnapMirrorStatus mirrorStatus = new StorageSystemVolumeSnapMirrorStatus();
                        // Every entry here is marked on, because each one is built from at least
                        // one relationship.
                        mirrorStatus.bSnapMirrorOn = true;
                        mirrorStatus.Message = new SDMessage();
                        mirrorStatus.Message.SDError = 0;
                        mirrorStatus.StorageVolume = new StorageVolume();
                        // The system name comes from the system's identity in the mirror info, not
                        // from anything the caller passed.
                        mirrorStatus.StorageVolume.StorageSystemName = storageSystemSnapMirrorInfo.StorageSystemId.Identity;
                        mirrorStatus.StorageVolume.StorageVolumeName = itrVolume;
                        mirrorStatus.SnapMirrorRelationshipStatus = ReplicationHelper.GetSnapMirrorRelationshipStatus(
                            matchedSnapMirrors);

                        statusList.Add(mirrorStatus);
                    }
                }

                PelnetiaLogger.LogTrace("Number of mirrors = " + statusList.Count());
                return statusList;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Get the Snap Mirror relationships for the specified storage volumes 
        /// </summary>
        /// <returns></returns>
        static private SDMessage GetSnapMirrorRelationships(String vserver, List<StorageVolume> volumes,
            StorageSystemSnapMirrorInfoList mirrorInfo, out List<StorageSystemVolumeSnapMirrorStatus> statusList)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // The returned message stays at success throughout this method; per-volume
                // failures are written into each entry's own Message in statusList.
                SDMessage response = new SDMessage();
                response.SDError = 0;
                // statusList is assigned first, so every return path hands back a list, possibly
                // empty.
                statusList = new List<StorageSystemVolumeSnapMirrorStatus>();

                StorageSystemSnapMirrorInfo sourceVServerMirrors = null;
                StorageSystemSnapMirrorInfo destinationVServerMirrors = null;

                // Either output can come back null, and every use below checks for null and for an
                // empty SnapMirrorList first.
                mirrorInfo.GetSnapMirrorsForVserver(vserver, out sourceVServerMirrors, out destinationVServerMirrors);

                // An empty list, or a list with any entry lacking a volume name, switches to
                // listing every relationship on the vserver. The named entries in such a list are
                // then not looked up individually.
                if (volumes == null || volumes.Count <= 0 ||
                     volumes.Select(vol => vol).Where(vol => String.IsNullOrEmpty(vol.StorageVolumeName)).Count() > 0)
                {
                    IEnumerable<string> volList = null;

                    // Cluster wide relationships
                    if (sourceVServerMirrors != null && sourceVServerMirrors.SnapMirrorList != null && sourceVServerMirrors.SnapMirrorList.Count > 0)
                    {
                        // Source-side entries get one item per distinct source volume, named under
                        // the vserver key, which GroupVserverVolumes has lower-cased.
                        volList = sourceVServerMirrors.SnapMirrorList.Select(mirror => mirror.SourceVolume).Distinct();
                        foreach (string itrVolume in volList)
                        {
                            IEnumerable<SnapMirrorInfo> matchedSnapMirrors = sourceVServerMirrors.SnapMirrorList.Select(mirror => mirror).Where(mirror => mirror.SourceVolume == itrVolume);
                            StorageSystemVolumeSnapMirrorStatus mirrorStatus = new StorageSystemVolumeSnapMirrorStatus();
                            mirrorStatus.bSnapMirrorOn = true;
                            mirrorStatus.Message = new SDMessage();
                            mirrorStatus.Message.SDError = 0;
                            mirrorStatus.StorageVolume = new StorageVolume();
                            mirrorStatus.StorageVolume.StorageSystemName = vserver;
                            mirrorStatus.StorageVolume.StorageVolumeName = itrVolume;
                            mirrorStatus.SnapMirrorRelationshipStatus = ReplicationHelper.GetSnapMirrorRelationshipStatus(matchedSnapMirrors);
                            statusList.Add(mirrorStatus);
                        }
                    }

                    if (destinationVServerMirrors != null && destinationVServerMirrors.SnapMirrorList != null && destinationVServerMirrors.SnapMirrorList.Count > 0)
                    {
                        IEnumerable<SnapMirrorInfo> bvsVolumes = null;
                        if (sourceVServerMirrors != null && sourceVServerMirrors.SnapMirrorList != null && sourceVServerMirrors.SnapMirrorList.Count > 0)
                        {
                            // Destination mirrors already present in the source list are skipped.
                            // List.Contains uses SnapMirrorInfo's Equals, so whether two infos
                            // match follows that type's equality.
                            IEnumerable <SnapMirrorInfo> svmVolumes = destinationVServerMirrors.SnapMirrorList.Select(mirror => mirror).Where(mirror => (!sourceVServerMirrors.SnapMirrorList.Contains(mirror)));
                            bvsVolumes = svmVolumes;
                        }
                        else
                        {
                            // Take all the SVM volumes without checking against the cluster volume source list
                            bvsVolumes = destinationVServerMirrors.SnapMirrorList;
                        }
                        // Destination-side entries are keyed by destination volume, so a volume
                        // can also appear here under its destination name.
                        volList = bvsVolumes.Select(mirror => mirror.DestinationVolume).Distinct();
                        foreach (string itrVolume in volList)
                        {
                            IEnumerable<SnapMirrorInfo> matchedSnapMirrors = bvsVolumes.Select(mirror => mirror).Where(mirror => mirror.DestinationVolume == itrVolume);
                            StorageSystemVolumeSnapMirrorStatus mirrorStatus = new StorageSystemVolumeSnapMirrorStatus();
                            mirrorStatus.bSnapMirrorOn = true;
                            mirrorStatus.Message = new SDMessage();
                            mirrorStatus.Message.SDError = 0;
                            mirrorStatus.StorageVolume = new StorageVolume();
                            mirrorStatus.StorageVolume.StorageSystemName = vserver;
                            mirrorStatus.StorageVolume.StorageVolumeName = itrVolume;
                            mirrorStatus.SnapMirrorRelationshipStatus = ReplicationHelper.GetSnapMirrorRelationshipStatus(matchedSnapMirrors);
                            statusList.Add(mirrorStatus);
                        }
                    }

                    return response;
                }

                // Named-volume path: one entry per requested volume, in request order, each
                // carrying its own error when nothing matches.
                foreach (StorageVolume itrVolume in volumes)
                {
                    StorageSystemVolumeSnapMirrorStatus mirrorStatus = new StorageSystemVolumeSnapMirrorStatus();
                    mirrorStatus.Message = new SDMessage();
                    mirrorStatus.StorageVolume = itrVolume;
                    mirrorStatus.Message.SDError = 0;

                    // Only when both the source-side and destination-side lists are empty is the
                    // volume marked as having no relationships and skipped.
                    if (sourceVServerMirrors == null || sourceVServerMirrors.SnapMirrorList == null || sourceVServerMirrors.SnapMirrorList.Count <= 0)
                    {
                        if (destinationVServerMirrors == null || destinationVServerMirrors.SnapMirrorList == null ||
                            destinationVServerMirrors.SnapMirrorList.Count <= 0)
                        {
                            mirrorStatus.Message.SDError = (int)SDErrorMessages.ENUMERATION_SNAPMIRROR_RELATIONSHIP_FAILED;
                            mirrorStatus.Message.Message = SDResources.NO_SNAPMIRROR_RELATIONSHIPS_FOUND;
                            statusList.Add(mirrorStatus);
                            continue;
                        }
                    }

                    List<SnapMirrorInfo> matchedSnapMirrors = new List<SnapMirrorInfo>();

                    if (sourceVServerMirrors != null && sourceVServerMirrors.SnapMirrorList != null &&
                        sourceVServerMirrors.SnapMirrorList.Count > 0)
                    {
                        // GetSnapMirrorVolume is asked with true against the source-side mirrors
                        // and with false against the destination-side mirrors, and the matches
                        // from both are merged.
                        matchedSnapMirrors.AddRange(sourceVServerMirrors.GetSnapMirrorVolume(itrVolume, true));
                    }
                    if (destinationVServerMirrors != null && destinationVServerMirrors.SnapMirrorList != null &&
                        destinationVServerMirrors.SnapMirrorList.Count > 0)
                    {
                        matchedSnapMirrors.AddRange(destinationVServerMirrors.GetSnapMirrorVolume(itrVolume, false));
                    }

                    // A volume with no match still gets its status computed from the empty list
                    // and is still added, carrying the no-SnapMirror-found error.
                    if (matchedSnapMirrors == null || matchedSnapMirrors.Count <= 0)
                    {
                        mirrorStatus.Message.SDError = (int)SDErrorMessages.ENUMERATION_SNAPMIRROR_RELATIONSHIP_FAILED;
                        mirrorStatus.Message.Message = SDResources.NO_SNAPMIRROR_FOUND_FOR_VOLUME;
                    }
                    mirrorStatus.SnapMirrorRelationshipStatus = ReplicationHelper.GetSnapMirrorRelationshipStatus(matchedSnapMirrors);
                    // bSnapMirrorOn is set only when at least one relationship status came back;
                    // otherwise it keeps the value it was created with.
                    if (mirrorStatus.SnapMirrorRelationshipStatus != null && mirrorStatus.SnapMirrorRelationshipStatus.Count() > 0)
                    {
                        mirrorStatus.bSnapMirrorOn = true;
                    }

                    statusList.Add(mirrorStatus);
                }
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Group the volume list based on the Storage system/vserver to which it belongs
        /// </summary>
        /// <returns>Dictionary with the storage system/vserver name as key and StorageVolume list as value</returns>
        static private Dictionary<string, List<StorageVolume>> GroupVserverVolumes(StorageVolume[] volumeList)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Keys are lower-cased storage system names, so "SVM1" and "svm1" fall into one
                // group; within a group, volumes keep their input order.
                Dictionary<string, List<StorageVolume>> vserverVolumes = new Dictionary<string, List<StorageVolume>>();

                if (volumeList == null || volumeList.Count() <= 0)
                {
                    PelnetiaLogger.LogTrace("The input is empty");
                    return vserverVolumes;
                }

                foreach (StorageVolume itrVolume in volumeList)
                {
                    List<StorageVolume> volList = null;
                    bool bExists = vserverVolumes.TryGetValue(itrVolume.StorageSystemName.ToLower(), out volList);
                    // A missing key and a key mapped to null are both replaced with a fresh list
                    // before the volume is added.
                    if (!bExists || volList == null)
                    {
                        volList = new List<StorageVolume>();
                        vserverVolumes[itrVolume.StorageSystemName.ToLower()] = volList;
                    }
                    volList.Add(itrVolume);
                }

                return vserverVolumes;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}

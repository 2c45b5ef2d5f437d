/*
 * Fills a GetVolumesResponse from ONTAP volume attribute records in one of two modes picked by
 * request.GetNestJunctionPath: a lookup that emits one result per requested volume name, or a
 * nested-junction listing that emits one result per returned record. For flex clones in lookup
 * mode, the clone depth can be computed by GetCloneVolumeParentList. That method walks the parent
 * chain by calling FindCloneParent repeatedly over a pooled storage connection. FindCloneParent
 * runs Get-NcVolClone through the connection's PowerShell invoker and may briefly bring a volume
 * online to read its parent. GenerateGetVolumesResult dereferences the request without a null
 * check, so the request must be non-null; IsValid tests exactly that plus the storage system id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SnapDrive.Pelnetia.Common.Logging;
using SMCoreContracts;
using DataONTAP.C.Types.Volume;
using System.Collections;
using SnapDrive.Pelnetia.Common.PowerShell;
using System.Management.Automation.Runspaces;
using SnapDrive.Pelnetia.Common.Infrastructure;
using System.Diagnostics;
using GaldaLor.Ontapi;

namespace SnapDrive.Pelnetia.Core.Storage
{
    public static class GetVolumesExtension
    {
        /// <summary>
        /// Error code written to the overall result and to per-volume results when the output is
        /// empty or a requested volume is not found.
        /// </summary>
        private const int StorageVolumeNotPresentError = 104;
        /// <summary>
        /// Category and event id passed to the event log when bringing a clone online fails in
        /// FindCloneParent.
        /// </summary>
        private const long VolumeEventCategory = 2L;
        private const long FailedEventId = 3221488159L;

        /// <summary>
        /// method used to verify the request
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static bool IsValid(this GetVolumesRequest request)
        {
            // Only the request object and StorageSystemId are checked; Volumes and the other
            // fields are not validated here.
            if (request == null || String.IsNullOrEmpty(request.StorageSystemId))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// method used to generate volume info
        /// </summary>
        /// <param name="response"></param>
        /// <param name="output"></param>
        /// <param name="request"></param>
        /// <param name="aggregateInfoList"></param>
        public static void GenerateGetVolumesResult(this GetVolumesResponse response, IEnumerable<VolumeAttributes> output, GetVolumesRequest request, List<VserverAggregateInfo> aggregateInfoList = null)
        {

            // try/finally keeps the end-of-function log paired with the begin log across the early
            // returns and any exception.
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // False selects the per-name lookup mode; true selects the nested junction point
                // listing handled in the else branch.
                if (false == request.GetNestJunctionPath) // Get Volume(s) Request
                {
                    // Iterate for each element in volume object
                    if (output == null || output.Count() <= 0)
                    {
                        // With no output at all, the overall error is set and the method returns
                        // before adding any per-volume entries, so GetVolumesResult is left as it
                        // was.
                        response.Result.SDError = StorageVolumeNotPresentError;
                        response.Result.Message = SnapDrive.Resources.SDResources.GETVOLUM_ERRORTHESP_457;
                        PelnetiaLogger.LogError("The specified volumes do not exist in storage system.");
                        return; // There are no volumes available, so simply return from here
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace(string.Format("output.Count = {0}, request.Volumes.Count = {1}", output.Count(), request.Volumes.Count()));
                    }

                    // Results follow request.Volumes, not the output records, so the order matches
                    // the request and a repeated name gives a repeated entry.
                    foreach (var volumeName in request.Volumes)
                    {
                        PelnetiaLogger.LogTrace(string.Format("Volume: {0}", volumeName));

                        GetVolumeResult volumeResult = new GetVolumeResult();
                        SDStorageVolume volume = new SDStorageVolume();
                        // Name and Vserver are filled before the lookup so that a not-found entry
                        // still identifies which volume was requested.
                        volume.Name = volumeName;
                        volume.Vserver = request.StorageSystemId;
                        volumeResult.Volume = volume;

                        // Matching is case-sensitive and takes the first record whose Name equals
                        // the requested name.
                        VolumeAttributes volAttr = GetVolumeAttributes(output, volumeName);
                        if (volAttr != null)
                        {
                            // JunctionPath
                            if (volAttr.VolumeIdAttributes != null)
                            {
                                if (volAttr.VolumeIdAttributes.JunctionPath != null)
                                {
                                    volume.JunctionPath = volAttr.VolumeIdAttributes.JunctionPath as string;
                                    PelnetiaLogger.LogTrace(string.Format("JunctionPath: {0}", volume.JunctionPath));
                                }
                            }

                            // Built from request values rather than the record; for example,
                            // StorageSystemId "svm1" and volume "vol1" give "svm1:/vol/vol1" for
                            // both ResourceName and FullPath.
                            volume.ResourceName = volume.FullPath = request.StorageSystemId + ":/vol/" + volumeName;

                            if (volAttr.VolumeIdAttributes != null)
                            {
                                if (volAttr.VolumeIdAttributes.OwningVserverName != null)
                                {
                                    volume.OwningVserverName = volAttr.VolumeIdAttributes.OwningVserverName.ToString();
                                }
                                if (volAttr.VolumeIdAttributes.Uuid != null)
                                {
                                    volume.VolumeUuid = volAttr.VolumeIdAttributes.Uuid.ToString();
                                }

                                if (volAttr.VolumeIdAttributes.ContainingAggregateName != null)
                                {              

                                    // The "as string" cast yields null for a non-string value, and
                                    // the emptiness check then leaves AggregateName at its
                                    // default.
                                    string aggregate = volAttr.VolumeIdAttributes.ContainingAggregateName as string;
                                    if (!string.IsNullOrEmpty(aggregate))
                                    {
                                        volume.AggregateName = aggregate;                                       
                                    }

                                    // Available space is looked up only when an aggregate list is
                                    // supplied, matching the aggregate name case-insensitively; an
                                    // exception here is logged as a warning and leaves the space
                                    // unset without failing the volume.
                                    if (aggregateInfoList != null && aggregateInfoList.Count() > 0)
                                    {
                                        try
                                        {
                                            var filteredaggrData = aggregateInfoList.Select(aggrInfo => aggrInfo
                                                ).Where(aggrInfo => aggrInfo.AggrName.Equals(aggregate, StringComparison.InvariantCultureIgnoreCase));
                                            if (filteredaggrData.Count() > 0)
                                            {
                                                VserverAggregateInfo volAggr = filteredaggrData.First();
                                                ulong size = 0;
                                                // The TryParse result is ignored, so an unparsable
                                                // size such as "abc" stores 0 as the available
                                                // space.
                                                ulong.TryParse(volAggr.AggrAvailableSize, out size);
                                                volume.AggregateAvailableSpace = size;
                                                PelnetiaLogger.LogTrace(string.Format("Aggregate Available Space: {0}", size));
                                            }
                                        }
                                        catch (System.Exception ex)
                                        {
                                            PelnetiaLogger.LogWarning(string.Format("could not find aggregate available space for volume {0} aggregate {1} vserver {2} exc {3}", volume.Name, aggregate, volume.Vserver, ex.Message));
                                        }
                                    }
                                }

                                if (volAttr.VolumeIdAttributes.ContainingAggregateUuid != null)
                                {
                                    string aggregateUuid = volAttr.VolumeIdAttributes.ContainingAggregateUuid as string;
                                    if (!string.IsNullOrEmpty(aggregateUuid))
                                    {
                                        volume.AggregateUuid = aggregateUuid;
                                    }
                                }                          
                            }                            

                            // A volume counts as a flex clone only when its parent snapshot name
                            // is present and non-empty.
                            if (volAttr.VolumeCloneAttributes != null &&
                                volAttr.VolumeCloneAttributes.VolumeCloneParentAttributes != null &&
                                volAttr.VolumeCloneAttributes.VolumeCloneParentAttributes.SnapshotName != null &&
                                !string.IsNullOrEmpty(volAttr.VolumeCloneAttributes.VolumeCloneParentAttributes.SnapshotName.ToString()))
                            {
                                volume.IsFlexClone = true;
                                PelnetiaLogger.LogTrace(string.Format("IsFlexClone: {0}", volume.IsFlexClone));
                                // IsLeaf is true when no clone child count is reported for this
                                // clone.
                                volume.IsLeaf = volAttr.VolumeCloneAttributes.CloneChildCount == null;
                                PelnetiaLogger.LogTrace(string.Format("IsLeaf: {0}", volume.IsLeaf));
                                if (request.GetFlexCloneLevel == true)
                                {
                                    PelnetiaLogger.LogTrace("GetFlexCloneLevel is true");
                                    // The depth equals the number of ancestors found. For example,
                                    // a clone of a clone of a base volume yields two parents and a
                                    // level of 2. The walk is capped at the configured maximum,
                                    // and it gives an empty list, so a level of 0, when it fails.
                                    List<string> outlist = GetCloneVolumeParentList(volume, request);
                                    PelnetiaLogger.LogTrace(string.Format("return from GetCloneVolumeParentList outlist {0} count {1}", outlist, (outlist != null ? outlist.Count() : 0)));
                                    volume.FlexCloneLevel = (outlist != null ? outlist.Count() : 0);
                                }
                                // populating volume state attributes
                                volume.VolumeState = (VolumeState)Enum.Parse(typeof(VolumeState), volAttr.VolumeStateAttributes.State.ToString(), true);
                            }

                            if (volAttr.VolumeSpaceAttributes != null)
                            {
                                // Populating volume spaces attributes
                                if (volAttr.VolumeSpaceAttributes.SizeTotal != null)
                                {
                                    // Sizes are set only when the attribute is present; otherwise
                                    // they keep their defaults.
                                    volume.SizeTotal = Convert.ToUInt64(volAttr.VolumeSpaceAttributes.SizeTotal);
                                    PelnetiaLogger.LogTrace(string.Format("SizeTotal: {0}", volume.SizeTotal));
                                }
                                if (volAttr.VolumeSpaceAttributes.SizeUsed != null)
                                {
                                    volume.SizeUsed = Convert.ToUInt64(volAttr.VolumeSpaceAttributes.SizeUsed);
                                    PelnetiaLogger.LogTrace(string.Format("SizeUsed: {0}", volume.SizeUsed));
                                }
                            }


                            // populating volume mirror attributes
                            if (volAttr.VolumeMirrorAttributes != null)
                            {
                                if (volAttr.VolumeMirrorAttributes.IsDataProtectionMirror != null)
                                {
                                    volume.SnapMirrorDest = volAttr.VolumeMirrorAttributes.IsDataProtectionMirror;
                                    PelnetiaLogger.LogTrace(string.Format("SnapMirrorDest: {0}", volume.SnapMirrorDest));
                                }
                            }

                            //Populating volume security attributes
                            if (volAttr.VolumeSecurityAttributes != null && volAttr.VolumeSecurityAttributes.Style != null)
                            {
                                // The style text is parsed case-insensitively; a missing
                                // attributes block or style maps to Unknown.
                                volume.VolumeSecurityStyle = (VolumeSecurityStyle)Enum.Parse(typeof(VolumeSecurityStyle), volAttr.VolumeSecurityAttributes.Style.ToString(), true);
                            }
                            else
                            {
                                volume.VolumeSecurityStyle = VolumeSecurityStyle.Unknown;
                            }
                            PelnetiaLogger.LogTrace(string.Format("Volume Security Style: {0}", volume.VolumeSecurityStyle));
                            /*
                             *  NFS Export policy
                             */
                            if (volAttr.VolumeExportAttributes != null)
                            {
                                if (volAttr.VolumeExportAttributes.Policy != null)
                                {
                                    volume.ExportPolicy = volAttr.VolumeExportAttributes.Policy as string;
                                    PelnetiaLogger.LogTrace(string.Format("Volume Export Policy: {0}", volume.ExportPolicy));
                                }
                            }
                            // Filling Sd error
                            volumeResult.SDError = (int)SMErrorCodes.SUCCESS;
                        } // END - if (volAttr != null)
                        else
                        {
                            // A missing volume marks both the overall result and this entry as
                            // failed, but the loop continues. One unknown name makes the overall
                            // result an error while the other volumes can still succeed.
                            response.Result.SDError = StorageVolumeNotPresentError;
                            volumeResult.SDError = StorageVolumeNotPresentError;
                            volumeResult.Message = String.Format(SnapDrive.Resources.SDResources.GETVOLUM_ERRORVOLUM_463, volumeName);
                        }
                        // The entry is added in both the found and not-found cases, so there is
                        // one entry per requested name.
                        response.GetVolumesResult.Add(volumeResult);
                    } // END - foreach (var volumeName in request.Volumes)
                } // END - if (false == request.GetNestJunctionPath)
                else // Get Nest Junction Path Request
                {
                    // In this mode the overall result starts as success, and an empty output is
                    // reported only through a message, not as an error.
                    response.Result.SDError = (int)SMErrorCodes.SUCCESS;

                    if (output == null || output.Count() <= 0)
                    {
                        response.Result.Message = SnapDrive.Resources.SDResources.GETVOLUM_THESPECIFI_458;
                        PelnetiaLogger.LogTrace("The specified junction path does not contain any nest junction point.");
                        return; // The specified junction path does not contain any nest junction point, so simply return from here
                    }

                    // Every returned record produces an entry, with no filtering by name.
                    foreach (VolumeAttributes volumeAttributes in output)
                    {
                        GetVolumeResult volumeResult = new GetVolumeResult();
                        SDStorageVolume volume = new SDStorageVolume();
                        volume.Vserver = request.StorageSystemId;
                        if (volumeAttributes != null)
                        {
                            volume.JunctionPath = volumeAttributes.VolumeIdAttributes.JunctionPath as String;
                            volume.Name = volumeAttributes.VolumeIdAttributes.Name as String;
                            volume.JunctionParentName = volumeAttributes.VolumeIdAttributes.JunctionParentName as String;
                            volumeResult.SDError = (int)SMErrorCodes.SUCCESS;
                            PelnetiaLogger.LogTrace(string.Format("NestJunctionPath: {0}", volume.JunctionPath));
                            PelnetiaLogger.LogTrace(string.Format("NestJunctionPath Volume: {0}", volume.Name));
                            PelnetiaLogger.LogTrace(string.Format("JunctionParentName: {0}", volume.JunctionParentName));

                            if (volumeAttributes.VolumeIdAttributes != null)
                            {
                                if (volumeAttributes.VolumeIdAttributes.ContainingAggregateName != null)
                                {
                                    string aggregate = volumeAttributes.VolumeIdAttributes.ContainingAggregateName as String;
                                    if (!string.IsNullOrEmpty(aggregate))
                                    {
                                        volume.AggregateName = aggregate;                                       
                                    }
                                }

                                if (volumeAttributes.VolumeIdAttributes.ContainingAggregateUuid != null)
                                {
                                    string aggregateUuid = volumeAttributes.VolumeIdAttributes.ContainingAggregateUuid as String;
                                    if (!string.IsNullOrEmpty(aggregateUuid))
                                    {
                                        volume.AggregateUuid = aggregateUuid;
                                    }
                                }                               
                            }                           
                        }
                        else
                        {
                            // A null record marks both the overall result and this entry as
                            // failed, citing the requested junction path; the entry still carries
                            // a volume with only Vserver set.
                            response.Result.SDError = StorageVolumeNotPresentError;
                            volumeResult.SDError = StorageVolumeNotPresentError;
                            volumeResult.Message = String.Format(SnapDrive.Resources.SDResources.GETVOLUM_ERRORJUNCT_459, request.JunctionPath);
                        }

                        // Volume is assigned after both branches so that every entry, including
                        // the failed ones, carries a volume object.
                        volumeResult.Volume = volume;
                        response.GetVolumesResult.Add(volumeResult);
                    }
                } // END - else
                PelnetiaLogger.LogTrace(string.Format("response.GetVolumesResult.Count = {0}", response.GetVolumesResult.Count()));
            } // END : try
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Returns the parent names nearest first, for example [B, A] for a clone C of B of A. Any
        /// failure yields an empty list rather than an exception, including an invalid system id, a
        /// missing connection or an error during the walk.
        /// </summary>
        public static List<string> GetCloneVolumeParentList(this SDStorageVolume volume, SmRequestBase request)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                // Get the clone volume parents
                List<string> volparentList = new List<string>();

                // Fetching the connection from pool
                SDStorageSystemId systemId = StorageSystemManager.GetStorageSystemId(volume.Vserver);
                // An unknown or invalid storage system yields an empty list, which the caller
                // turns into a clone level of 0.
                if (null == systemId || false == systemId.IsValid)
                {
                    return (volparentList);
                }

                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", systemId.Identity));
                PelnetiaLogger.LogTrace("Getting a connection from pool");
                // The using block disposes the connection handle once the walk is done, including
                // when an exception leaves the block.
                using (PelnetiaObjectHandle<StorageConnection> connectionHandle = PoolFactory.GetStorageConnectionPool(request).GetResource(systemId))
                {
                    if (null == connectionHandle)
                    {
                        PelnetiaException exception = new PelnetiaException(String.Format(SnapDrive.Resources.SDResources.CIFSSERV_FAILEDTOGE_219, volume.Vserver));
                        PelnetiaLogger.LogError(String.Format("Failed to get storage system connection for storage system id : {0}", volume.Vserver));
                        // This exception is caught by the method's own catch below, so the caller
                        // receives an empty list, not the exception.
                        throw exception;
                    }

                    string targetvolume = volume.Name;
                    // The do-while runs at least once, so one parent is queried even when the
                    // configured maximum is 0 or less. For example, with a maximum of 3 and the
                    // chain E→D→C→B→A, the result is [D, C, B].
                    int maxcloneLevelCheck = ConfigManager.GetConfigSettingMaxCloneLevelDepth();
                    int maxcloneLevelcounter = 0;

                    do
                    {
                        // Each iteration queries the parent of the previous answer; an empty
                        // answer ends the walk.
                        string output = FindCloneParent(connectionHandle, targetvolume);
                        if (string.IsNullOrEmpty(output))
                        {
                            PelnetiaLogger.LogTrace("cloneparent is null");
                            targetvolume = null;
                            break;
                        }

                        PelnetiaLogger.LogTrace(string.Format("adding parent {0}", output));
                        volparentList.Add(output);
                        targetvolume = output;
                        maxcloneLevelcounter += 1;
                    }
                    while (!string.IsNullOrEmpty(targetvolume) && maxcloneLevelcounter < maxcloneLevelCheck);

                    // This also fires when the chain happens to end exactly at the limit, because
                    // no query is made past the last parent found.
                    if (maxcloneLevelcounter >= maxcloneLevelCheck)
                    {
                        PelnetiaLogger.LogInfo(string.Format("Exceeded MaxCloneLevelCheck on volume {0}", volume.Name)); 

                    }
                } // End Using

                return (volparentList);
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(string.Format("Exception in  {0}", ex.Message)); 
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            // Reached only after the catch has logged an exception; the try block otherwise
            // returns the list directly.
            return new List<string>(); 
        }


        /// <summary>
        /// Matching uses a case-sensitive comparison and returns the first match, or null when no
        /// record has the given name.
        /// </summary>
        private static VolumeAttributes GetVolumeAttributes(IEnumerable<VolumeAttributes> volumeAttributesList, string volume)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                IEnumerable<VolumeAttributes> volAttrList = (from volumeAttributes in volumeAttributesList
                                                             where (0 == String.Compare(volumeAttributes.Name, volume, false))
                                                             select volumeAttributes);
                // The query result is never null; Count() runs the filter, and ElementAt(0) below
                // runs it again.
                if (volAttrList == null || volAttrList.Count() <= 0)
                {
                    PelnetiaLogger.LogError(String.Format("Error: Volume: {0} not found", volume));
                    return null;
                }
                PelnetiaLogger.LogTrace(String.Format(" Volume: {0} found", volume));

                return volAttrList.ElementAt(0);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Returns the parent volume name, or an empty string when there is no parent, the lookup
        /// fails or the online step fails. GetCloneVolumeParentList treats the empty string as the
        /// end of the chain.
        /// </summary>
        private static string FindCloneParent(PelnetiaObjectHandle<StorageConnection> connectionHandle, string targetVolume)
        {
            string volcloneParent = string.Empty;
            StorageConnection storageConn = connectionHandle.Instance;
            IEnumerable<VolumeCloneInfo> output;
            Command cmd = new Command("get-NcVolClone");

            cmd.Parameters.Add("Controller", storageConn.StorageSystem);
            PelnetiaLogger.LogTrace(string.Format("Calling get-ncvolclone for controller {0} target {1}", storageConn.StorageSystem.Name, targetVolume));
            // The volume is addressed by path, for example "vol1" becomes "/vol/vol1".
            cmd.Parameters.Add("Name", "/vol/" + targetVolume);
            try
            {
                 output = storageConn.PSInvoker.RunCommand<VolumeCloneInfo>(cmd, null);
                PelnetiaLogger.LogTrace("invoking Get-NcVolClone for parent cascade command-done");
                if (output != null && output.Count() > 0)
                {
                    // A result with no parent name triggers the online-and-retry path below
                    // instead of returning.
                    if (output.First().ParentVolume != null)
                    {
                        volcloneParent = output.First().ParentVolume.ToString();
                        PelnetiaLogger.LogTrace(string.Format("Returning a parent {0}", volcloneParent));
                        return volcloneParent;
                    }
                    else
                    {
                        // take clone online and get its master volume
                        SetVolumeStateRequest setVolStateRequest = new SetVolumeStateRequest();
                        // The same request object is reused later with state offline, so it
                        // targets the same volume and vserver.
                        setVolStateRequest.Name = targetVolume;
                        setVolStateRequest.StorageSystem = storageConn.StorageSystem.Vserver;
                        setVolStateRequest.VolumeState = VolumeState.online; // To bring volume online
                        SetVolumeStateResponse setVolStateResp = StorageServiceProviderFactory.VolumeManagementServiceProvider.SetVolumeState(setVolStateRequest);
                        // A failed online logs an error and an event with the error code and
                        // message, then returns empty, which stops the parent walk.
                        if (setVolStateResp.Result.SDError != (int)SMErrorCodes.SUCCESS)
                        {
                            PelnetiaLogger.LogError(string.Format("Failed to online clone: {0}", targetVolume));
                            PelnetiaLogger.LogEvent(EventLogEntryType.Error, VolumeEventCategory, FailedEventId, new String[] { setVolStateResp.Result.SDError.ToString(), setVolStateResp.Result.Message });
                            return string.Empty;
                        }
                        PelnetiaLogger.LogTrace("Take Online, retry Get-NcVolClone ");
                        output = storageConn.PSInvoker.RunCommand<VolumeCloneInfo>(cmd, null);
                        PelnetiaLogger.LogTrace("invoking Get-NcVolClone in retry command-done");
                        // The volume is set offline right after the retry, whatever the retry
                        // found, and the response of this call is not checked.
                        setVolStateRequest.VolumeState = VolumeState.offline; // To further take it offline
                        StorageServiceProviderFactory.VolumeManagementServiceProvider.SetVolumeState(setVolStateRequest);
                        
                        if (output != null && output.Count() > 0 && output.First().ParentVolume != null)
                        {
                            volcloneParent = output.First().ParentVolume.ToString();
                            return volcloneParent;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Every exception leads to the empty-string return below; only those whose message
                // lacks "not a clone" are logged as errors.
                if (!err.Message.CaseInsensitiveContains("not a clone")) // resource not to be localized as it works only with english
                {
                    PelnetiaLogger.LogError(err);
                }
            }

            // Reached when the command returned nothing, when the retry still had no parent, or
            // after an exception.
            PelnetiaLogger.LogTrace("output is null or empty");        
            return string.Empty;
        }
    }
}

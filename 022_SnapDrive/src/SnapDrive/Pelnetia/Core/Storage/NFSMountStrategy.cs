/*
 * Works through the NFS steps of mounting and unmounting volume clones. SortVolumeToResources
 * turns "host:volume" names into storage system ids and source volumes, and CloneResources makes
 * one flex clone and gives that volume to every clone info. MountResource then exports each clone,
 * and PostMountActivity can rewrite the clone paths with an NFS interface address.
 * DismountResource resets export policies to "default", and DeleteCloneResources removes a flex
 * clone volume. One MountResult object per resource is created during sorting and travels inside
 * ResourceCloneInfo, so each later step records its outcome on the object callers already hold.
 * The mount steps depend on earlier ones: MountResource needs NewStorageResource set by
 * CloneResources, and PostMountActivity needs MountedResource set by MountResource.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using SnapDrive.Pelnetia.Common.Logging;
using SMCoreContracts;
using System.Threading.Tasks;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Resources;
using SMCoreContracts.Network;

namespace SnapDrive.Pelnetia.Core.Storage
{
    /// <summary>
    /// Declares no fields, so nothing is kept between calls; state passes only through the request
    /// objects, their ResourceCloneInfo entries and the MountResult objects they carry.
    /// </summary>
    public class NFSMountStrategy : MountStrategy
    {
        /// <summary>
        /// sorts storage resources against storage system created.
        /// </summary>
        /// 
        /// <param CloneResource> list of CloneResource </param>
        /// <returns> StorageSystemCloneMappingInfo </returns>
        public StorageSystemCloneMappingInfo SortVolumeToResources(System.Collections.Generic.List<CloneResource> CloneResource)
        {
            // There is no catch here, so an exception from the loop body leaves the method;
            // Parallel.ForEach wraps such exceptions in an AggregateException.
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // One container collects both the per-resource results and the clone infos grouped
                // by host and volume name.
                StorageSystemCloneMappingInfo sscloneinfolist = new StorageSystemCloneMappingInfo();
                // Resources are handled in parallel, so the order of entries in MountResults does
                // not follow the order of the input list.
                System.Threading.Tasks.Parallel.ForEach(CloneResource, cloneResource =>
                {
                    // The result is created and added before any check, so every input resource
                    // gets exactly one MountResult; SDError 0 stands for success until a check
                    // sets a code.
                    MountResult mountResult = new MountResult();
                    mountResult.SDError = 0;
                    sscloneinfolist.MountResults.Add(mountResult);
                    // Only STORAGE-type resources (a volume, or a clone named as a snapshot
                    // resource) are taken here. Any other type, or a missing resource, is rejected
                    // with code 110.
                    if (!MountStrategyHelper.IsNfsResource(cloneResource.Resource))
                    {
                        mountResult.SDError = 110;
                        mountResult.Message = SDResources.SNAPCONNECT_INVALID_INPUT;
                        PelnetiaLogger.LogError(SDResources.SNAPCONNECT_INVALID_INPUT);
                        return;
                    }
                    // Splits on ':'; "svm1:vol1" gives ["svm1", "vol1"] and "svm1:/vol/vol1" gives
                    // ["svm1", "/vol/vol1"], while a name with no colon or more than one gives
                    // another count and is rejected.
                    string[] storageResource = cloneResource.Resource.ResourceName.Split(":".ToCharArray());
                    if (storageResource.Length != 2)
                    {
                        mountResult.SDError = 110;
                        mountResult.Message = SDResources.SNAPCONNECT_INVALID_INPUT;
                        PelnetiaLogger.LogError(SDResources.SNAPCONNECT_INVALID_INPUT);
                        return;
                    }
                    // The part before the colon is used first as a cluster host and, failing that,
                    // as a vserver name.
                    string ontapHost = storageResource.ElementAt(0);                    
                    string resourceName = storageResource.ElementAt(1);
                    if (resourceName.Contains("/"))
                    {
                        // A path form keeps only its third segment: "/vol/vol1" splits into ["",
                        // "vol", "vol1"], giving "vol1". A path therefore needs at least three
                        // segments after the split.
                        resourceName = resourceName.Split("/".ToCharArray()).ElementAt(2);
                    }
                    // An empty name, as from "svm1:" or "svm1:/vol/", is rejected with code 101,
                    // unlike the 110 used for shape errors above.
                    if (string.IsNullOrEmpty(resourceName))
                    {
                        mountResult.SDError = 101;
                        mountResult.Message = SDResources.SNAPCONNECT_INVALID_INPUT;
                        PelnetiaLogger.LogError(SDResources.SNAPCONNECT_INVALID_INPUT);
                        return;
                    }

                    // The host is looked up as a registered storage system first; the CIFS server
                    // cache lookup below runs only when that returns null.
                    var storageSystemId = StorageSystemManager.GetStorageSystemId(ontapHost);
                    if (storageSystemId == null)
                    {
                        //Cluster may not available if user using host-vserver; ontapHost is considered as the vserver name.
                        PelnetiaLogger.LogTrace("Getting Storage System Id from Cifs Server cache...");
                        storageSystemId = CifsServerCache.GetStorageSystem(ontapHost);
                        if (storageSystemId == null)
                        {
                            mountResult.SDError = 101;
                            mountResult.Message = SDResources.SNAPCONNECT_INVALID_INPUT;
                            PelnetiaLogger.LogError(SDResources.SNAPCONNECT_INVALID_INPUT);
                            return;
                        }
                    }

                    // Queries exactly one volume, by name, on the resolved storage system, to
                    // confirm it exists and to get its full volume object.
                    var volumeManagementServiceProvider = StorageServiceProviderFactory.VolumeManagementServiceProvider;
                    var getVolumesRequest = new GetVolumesRequest();
                    getVolumesRequest.StorageSystemId = storageSystemId.Identity;
                    getVolumesRequest.Volumes = new System.Collections.Generic.List<string>() { resourceName };
                    var getVolumesResponse = volumeManagementServiceProvider.GetVolumes(getVolumesRequest);
                    // Any failed or empty answer copies the provider's own code and message into
                    // this resource's result instead of a local code.
                    if (getVolumesResponse.Result == null || getVolumesResponse.Result.SDError != 0 || getVolumesResponse.GetVolumesResult == null || getVolumesResponse.GetVolumesResult.Count <= 0)
                    {
                        mountResult.SDError = getVolumesResponse.Result.SDError;
                        mountResult.Message = getVolumesResponse.Result.Message;
                        return;
                    }
                    // The first returned volume becomes the source of the clone.
                    var volume = getVolumesResponse.GetVolumesResult.FirstOrDefault().Volume;
                    var resourceCloneInfo = new ResourceCloneInfo();
                    resourceCloneInfo.OriginalStorageResource = volume;
                    resourceCloneInfo.StorageSystemId = storageSystemId;
                    // The same MountResult instance already added to MountResults is attached
                    // here, so later steps that change it through the clone info change the listed
                    // result too.
                    resourceCloneInfo.MountResult = mountResult;
                    // Clone infos are keyed by host and volume name; resources that failed above
                    // never reach this call and appear only as failed MountResults.
                    sscloneinfolist.AddCloneInfo(ontapHost, resourceName, resourceCloneInfo);
                });
                return sscloneinfolist; 
			}
			finally
			{
				PelnetiaLogger.LogEndFunction();
			}
        }
        /// <summary>
        ///  CloneResources Create Copy of ResourceClone
        /// </summary>
        /// 
        /// <param name="request"> CreateCloneResourcesRequest</param>
        /// 
        /// <returns> CreateCloneResourcesResponse</returns>
        public CreateCloneResourcesResponse CloneResources(CreateCloneResourcesRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            CreateCloneResourcesResponse response = new CreateCloneResourcesResponse();
            try
            {
                // One flex clone call covers the whole request, rather than one call per clone
                // info.
                var createVolumeCloneResponse = MountStrategyHelper.CreateFlexClone(request);
                // If there is error while creating flex clone, return
                if (createVolumeCloneResponse == null || createVolumeCloneResponse.Result == null || createVolumeCloneResponse.Result.SDError != 0)
                {
                    // Both branches use code 102; the provider's message is preferred and the
                    // generic clone error text is used only when no message came back.
                    if (createVolumeCloneResponse != null && createVolumeCloneResponse.Result != null && !string.IsNullOrEmpty(createVolumeCloneResponse.Result.Message))
                    {
                        response.Result.SDError = 102;
                        response.Result.Message = createVolumeCloneResponse.Result.Message;
                        PelnetiaLogger.LogError(createVolumeCloneResponse.Result.Message);
                        return response;
                    }
                    else
                    {
                        response.Result.SDError = 102;
                        response.Result.Message = SDResources.RESTOREB_ERRORCLONE_436;
                        PelnetiaLogger.LogError(SDResources.RESTOREB_ERRORCLONE_436);
                        return response;
                    }
                }
                // Every clone info receives the same single cloned volume returned by the one
                // clone call.
                System.Threading.Tasks.Parallel.ForEach(request.ResourceCloneInfos, cloneInfo =>
                {
                    cloneInfo.NewStorageResource = createVolumeCloneResponse.Volume;
                });
            }
            catch (Exception exception)
            {
                response.Result.SDError = 102;
                response.Result.Message = exception.Message;
                PelnetiaLogger.LogError(exception.Message);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }
        /// <summary>
        /// Rewrites the paths of mounted NFS clones so that they start with an NFS interface
        /// address instead of a vserver name. Errors here are only logged and never change the
        /// mount results' error codes.
        /// </summary>
        public void PostMountActivity(ConcurrentBag<MountResult> MountResults, MountCloneRequest Request, SDStorageSystemId StorageSystemId)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                PelnetiaLogger.LogTrace("Check MountResult Count");
                // Without mount info there is no GetLifDetails flag to read, so nothing is
                // changed.
                if (Request.MountCloneInfo == null)
                {
                    PelnetiaLogger.LogTrace("MountCloneInfo is null and GetLifDetails is not passed in the mount request object.");
                    return;
                }
                // The cast requires the mount info to be an NFSMountInfo; any other type raises an
                // exception that the catch below logs. Work is done only when the flag is set and
                // at least one result exists.
                if (((NFSMountInfo)Request.MountCloneInfo).GetLifDetails && MountResults != null && MountResults.Count > 0)
                {
                    PelnetiaLogger.LogTrace(String.Format("MountResult Count {0}",MountResults.Count));
                    var networkInterfacesManagementServiceProvider = new NetworkInterfacesManagementServiceProvider();
                    // All network interfaces of the given storage system are fetched once and
                    // reused for every mount result.
                    SDGetNetworkInterfacesRequest getIntRequest = new SDGetNetworkInterfacesRequest { StorageSystemId = StorageSystemId };
                    SDGetNetworkInterfacesResponse getInterfacesResponse = networkInterfacesManagementServiceProvider.SDGetNetworkInterfaces(getIntRequest);
                    PelnetiaLogger.LogTrace("Network Interface Response check");
                    if (getInterfacesResponse != null)
                    {
                        // This loop only writes each interface and its protocols to the trace log;
                        // the selection happens further down.
                        foreach (var nif in getInterfacesResponse.GetNetworkInterfacesResults)
                        {
                            PelnetiaLogger.LogTrace(String.Format("Interface name {0}, VServer Name {1}, Address {2}", nif.Interface.InterfaceName, nif.Interface.Vserver, nif.Interface.Address));
                            foreach (var protocol in nif.Interface.Protocols)
                            {
                                PelnetiaLogger.LogTrace(String.Format("Protocol : {0}", protocol.ToString()));
                            }
                        }
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace("Not able to retrive network interface information.");
                    }

                    if (getInterfacesResponse != null && getInterfacesResponse.GetNetworkInterfacesResults != null &&
                        getInterfacesResponse.GetNetworkInterfacesResults.Count() > 0)
                    {
						PelnetiaLogger.LogTrace(string.Format("Network Interface Response count {0}", getInterfacesResponse.GetNetworkInterfacesResults.Count()));
                        //get volume information to get vserver on which volume resides.
                        SDStorageVolume cloneVolume = (SDStorageVolume)MountResults.First().MountedResource.Clone;
                        GetVolumesRequest volumeRequest = new GetVolumesRequest();
                        volumeRequest.StorageSystemId = cloneVolume.Vserver;
                        // Names of every mounted clone go into a single request, so one call
                        // returns the owning vserver of each clone.
                        volumeRequest.Volumes = MountResults.Select(x => x.MountedResource.Clone.Name).ToList();
                        VolumeManagementServiceProvider vMgmtService = new VolumeManagementServiceProvider();
                        GetVolumesResponse volumeResponse = vMgmtService.GetVolumes(volumeRequest);
						PelnetiaLogger.LogTrace("Get volume information to find owning VServer");
                        //Need to get Volume Owning Vserver
                        foreach (MountResult mountresult in MountResults)
                        {
                            //check volume owning vserver has NFS lif.
                            string volOwnerVServerName = volumeResponse.GetVolumesResult.Find(volumeResultObject => volumeResultObject.Volume.Name == mountresult.MountedResource.Clone.Name).Volume.OwningVserverName;      
                            // The owning vserver name comes from the matching entry in the volume
                            // response. The interface chosen for this clone depends on it, and it
                            // stays null when no owning vserver is known.
                            SDGetNetworkInterfacesResult nlif = null;
                            if (!string.IsNullOrEmpty(volOwnerVServerName))
                            {
								PelnetiaLogger.LogTrace(string.Format("Get network NFS lif for owning VServer {0}",volOwnerVServerName));
                                // Prefers the first interface that is on the owning vserver and
                                // lists NFS among its protocols.
                                nlif = getInterfacesResponse.GetNetworkInterfacesResults
                                                     .Where(NLIT => NLIT.Interface.Vserver == volOwnerVServerName &&
																	NLIT.Interface.Protocols.Contains(SDNetworkInterfaceProtocol.Nfs))
                                                     .FirstOrDefault();
                            }
                            // Also reached when the owner name was empty, since no owner lookup
                            // was made then.
                            if (nlif == null)
                            {
                                PelnetiaLogger.LogTrace(string.Format("Owning VServer {0} does not have NFS lif.",volOwnerVServerName));
                                //owning vserver does not have NFS lif find any NFS lif and use it.
                                nlif = getInterfacesResponse.GetNetworkInterfacesResults
                                                             .Where(NLIT => NLIT.Interface.Protocols.Contains(SDNetworkInterfaceProtocol.Nfs))
                                                             .FirstOrDefault();
                            }
							else if (nlif.Interface.Address != null) {
                                PelnetiaLogger.LogTrace(string.Format("NFS lif for owning VServer {0}: {1}", volOwnerVServerName, nlif.Interface.Address));
                            }
                            else
                            {
                                PelnetiaLogger.LogTrace(string.Format("NFS lif for owning VServer {0}: has null address", volOwnerVServerName));
                            }
                            if (nlif != null)
                            {
								PelnetiaLogger.LogTrace(string.Format("NFS lif found {0}", nlif.Interface.Address));
                                // The clone object is changed in place, so the result held by the
                                // caller reflects the new owner name and paths.
                                SDStorageVolume clone = (SDStorageVolume)mountresult.MountedResource.Clone;

                                // The owner name is written only when an interface was found; an
                                // empty name from the lookup is written as is.
                                clone.OwningVserverName = volOwnerVServerName;
                                //replace vserverName and replace it with the IP Address.
                                if (clone.FullPath.IndexOf("/vol") > 0)
                                {
                                    PelnetiaLogger.LogTrace(String.Format("Replacing vserver name of clone.FullPath: {0} with IP address {1}", clone.FullPath, nlif.Interface.Address));
                                    // The check above needs "/vol" after position 0; for example
                                    // "svm1:/vol/clone1" becomes "A:/vol/clone1" when the chosen
                                    // interface address is A.
                                    clone.FullPath = ReplaceNameWithIP(clone.FullPath, nlif.Interface.Address);
                                }

                                if (clone.ResourceName.IndexOf("/vol") > 0)
                                {
                                    PelnetiaLogger.LogTrace(String.Format("Replacing vserver name of clone.ResourceName: {0} with IP address {1}", clone.ResourceName, nlif.Interface.Address));
                                    // The resource name is rewritten by the same rule, checked
                                    // separately, since it may or may not contain "/vol".
                                    clone.ResourceName = ReplaceNameWithIP(clone.ResourceName, nlif.Interface.Address);
                                }
                            }
                            else
                            {
                                PelnetiaLogger.LogTrace("Did not find NFS lif of owning VServer or any other node. Not replacing the VServe rname.");                                                 
                            }

                            
                        }
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace("Not able to retrive network interface information.");
                    }
                }
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Error getting network lif information.", ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

        }

        /// <summary>
        /// Builds "address:" followed by everything from the first "/vol"; anything before it,
        /// including the old name and colon, is dropped.
        /// </summary>
        private string ReplaceNameWithIP(string original, string replaceWithIP)
        {
            // Callers check that IndexOf("/vol") > 0, so everything from the first "/vol" on is
            // kept after the address.
            return replaceWithIP + ":" + original.Substring(original.IndexOf("/vol"));
        }

        /// <summary>
        /// Mount Cloned resource
        /// </summary>
        /// <param name="mountResourceRequest"> MountResourceRequest</param>
        public void MountResource(MountResourceRequest mountResourceRequest)
        {
            // No catch at this level; each clone info has its own try/catch below, so one failing
            // item does not stop the rest.
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // The two providers are fetched once and reused for every clone info.
                SDVserverManagement serverManagement = StorageServiceProviderFactory.VserverManagementServiceProvider;
                SDVolumeManagement volumeManagement = StorageServiceProviderFactory.VolumeManagementServiceProvider;
                // Unlike the other steps, items are processed one after another, in the order of
                // the request's list.
                foreach (ResourceCloneInfo resourceCloneInfo in mountResourceRequest.ResourceCloneInfos)
                {
                  
                    try
                    {
                        // The result is listed before any check, so callers see an entry even for
                        // items that fail below.
                        mountResourceRequest.MountResults.Add(resourceCloneInfo.MountResult);
                        SDStorageVolume sourceVolume = resourceCloneInfo.OriginalStorageResource as SDStorageVolume;
                        SDStorageVolume clonedVolume = resourceCloneInfo.NewStorageResource as SDStorageVolume;

                        // The 'as' casts give null for resources that are not volumes, including a
                        // missing clone from CloneResources, and such items fail with code 102.
                        if (sourceVolume == null || clonedVolume == null)
                        {
                            PelnetiaLogger.LogError(SDResources.ERR_INVALID_RES_TYPE);
                            resourceCloneInfo.MountResult.SDError = 102;
                            resourceCloneInfo.MountResult.Message = SDResources.ERR_INVALID_RES_TYPE;
                            // This "continue" skips only this item, so later clone infos are still
                            // processed. The same holds for the other skips inside this loop.
                            continue;
                        }

                        // Fifteen digits: two each for month, day, year, hour, minute and second,
                        // then three for milliseconds. Used only to name a new policy when none is
                        // given.
                        string timestamp = System.DateTime.Now.ToString("MMddyyHHmmssfff");
                        string storageSystem = resourceCloneInfo.StorageSystemId.Identity;
                        NFSMountInfo nfsMountInfo = mountResourceRequest.MountCloneInfo as NFSMountInfo;

                        // With an export rule, a policy is created, the rule is added to it and
                        // the policy is set on the clone. Without one, the clone takes the export
                        // policy the source volume has now.
                        if (nfsMountInfo != null && nfsMountInfo.ExportRule != null)
                        {
                            #region Export Policy
                            NewExportPolicyRequest newExportPolicyRequest = new NewExportPolicyRequest(mountResourceRequest);
                            newExportPolicyRequest.StorageSystem = storageSystem;
                            if (nfsMountInfo.ExportPolicy != null)
                            {
                                // A caller-given policy name is sent to the create call; otherwise
                                // a name is generated from the timestamp.
                                newExportPolicyRequest.Name = nfsMountInfo.ExportPolicy.PolicyName as string;
                            }
                            else
                            {
                                newExportPolicyRequest.Name = String.Format("ExportPolicy{0}", timestamp);
                            }
                            var exportPolicyResponse = serverManagement.NewExportPolicy(newExportPolicyRequest);
                            if (exportPolicyResponse.Result == null || exportPolicyResponse.Result.SDError != 0)
                            {
                                resourceCloneInfo.MountResult.SDError = exportPolicyResponse.Result.SDError;
                                resourceCloneInfo.MountResult.Message = exportPolicyResponse.Result.Message;
                                PelnetiaLogger.LogError(resourceCloneInfo.MountResult.Message);
                                continue;
                            }

                            // The policy name used from here on comes from the provider's
                            // response, not from the request.
                            string exportPolicy = exportPolicyResponse.ExportPolicy.PolicyName as string;
                            if (string.IsNullOrEmpty(exportPolicy))
                            {
                                resourceCloneInfo.MountResult.SDError = exportPolicyResponse.Result.SDError;
                                resourceCloneInfo.MountResult.Message = exportPolicyResponse.Result.Message;
                                PelnetiaLogger.LogError(resourceCloneInfo.MountResult.Message);
                                continue;
                            }
                            #endregion

                            #region Export Rule
                            NewExportRuleRequest newExportRuleRequest = new NewExportRuleRequest(mountResourceRequest);
                            newExportRuleRequest.StorageSystem = storageSystem;
                            newExportRuleRequest.ExportRule = nfsMountInfo.ExportRule;
                            // The rule object from the request is changed in place so that it
                            // points at the policy just created.
                            newExportRuleRequest.ExportRule.PolicyName = exportPolicy;
                            var exportRuleResponse = serverManagement.NewExportRule(newExportRuleRequest);
                            if (exportRuleResponse.Result == null || exportRuleResponse.Result.SDError != 0)
                            {
                                resourceCloneInfo.MountResult.SDError = exportRuleResponse.Result.SDError;
                                resourceCloneInfo.MountResult.Message = exportRuleResponse.Result.Message;
                                PelnetiaLogger.LogError(resourceCloneInfo.MountResult.Message);
                                continue;
                            }
                            #endregion

                            #region Update Export Policy On Volume
                            UpdateExportPolicyRequest updateExportPolicyRequest = new UpdateExportPolicyRequest(mountResourceRequest);
                            updateExportPolicyRequest.ExportPolicy = exportPolicy;
                            updateExportPolicyRequest.StorageSystem = storageSystem;
                            // The policy is applied to the clone volume, never to the source.
                            updateExportPolicyRequest.Volume = clonedVolume.Name;
                            var updateExportPolicyResponse = volumeManagement.UpdateExportPolicy(updateExportPolicyRequest);
                            if (updateExportPolicyResponse.Result == null || updateExportPolicyResponse.Result.SDError != 0)
                            {
                                resourceCloneInfo.MountResult.SDError = updateExportPolicyResponse.Result.SDError;
                                resourceCloneInfo.MountResult.Message = updateExportPolicyResponse.Result.Message;
                                PelnetiaLogger.LogError(resourceCloneInfo.MountResult.Message);
                                continue;
                            }
                            #endregion
                        }
                        else
                        {
                            #region Get Current Export Policy
                            // Reads the source volume, whose current export policy the clone will
                            // share.
                            var getVolumesRequest = new GetVolumesRequest(mountResourceRequest);
                            getVolumesRequest.StorageSystemId = storageSystem;
                            getVolumesRequest.Volumes = new System.Collections.Generic.List<string>() { sourceVolume.Name };
                            var getVolumesResponse = volumeManagement.GetVolumes(getVolumesRequest);
                            if (getVolumesResponse.Result == null || getVolumesResponse.Result.SDError != 0 || getVolumesResponse.GetVolumesResult == null || getVolumesResponse.GetVolumesResult.Count <= 0)
                            {
                                resourceCloneInfo.MountResult.SDError = getVolumesResponse.Result.SDError;
                                resourceCloneInfo.MountResult.Message = getVolumesResponse.Result.Message;
                                PelnetiaLogger.LogError(resourceCloneInfo.MountResult.Message);
                                continue;
                            }
                            // The clone ends up exported under the same policy as its source
                            // volume.
                            var exportPolicy = getVolumesResponse.GetVolumesResult.FirstOrDefault().Volume.ExportPolicy;
                            if (string.IsNullOrEmpty(exportPolicy))
                            {
                                resourceCloneInfo.MountResult.SDError = getVolumesResponse.Result.SDError;
                                resourceCloneInfo.MountResult.Message = getVolumesResponse.Result.Message;
                                PelnetiaLogger.LogError(resourceCloneInfo.MountResult.Message);
                                continue;
                            } 
                            #endregion

                            #region Update Export Policy On Volume
                            UpdateExportPolicyRequest updateExportPolicyRequest = new UpdateExportPolicyRequest(mountResourceRequest);
                            updateExportPolicyRequest.ExportPolicy = exportPolicy;
                            updateExportPolicyRequest.StorageSystem = storageSystem;
                            updateExportPolicyRequest.Volume = clonedVolume.Name;
                            var updateExportPolicyResponse = volumeManagement.UpdateExportPolicy(updateExportPolicyRequest);
                            if (updateExportPolicyResponse.Result == null || updateExportPolicyResponse.Result.SDError != 0)
                            {
                                resourceCloneInfo.MountResult.SDError = updateExportPolicyResponse.Result.SDError;
                                resourceCloneInfo.MountResult.Message = updateExportPolicyResponse.Result.Message;
                                PelnetiaLogger.LogError(resourceCloneInfo.MountResult.Message);
                                continue;
                            }
                            #endregion
                        }
                        
                        // MountedResource is set only when every export step succeeded;
                        // PostMountActivity reads the clone from it, and failed items leave it
                        // unset.
                        resourceCloneInfo.MountResult.MountedResource = new MountedResource();
                        resourceCloneInfo.MountResult.MountedResource.Source = sourceVolume;
                        resourceCloneInfo.MountResult.MountedResource.Clone = clonedVolume;
                    }
                    catch (Exception exception)
                    {
                        // An exception marks only this item with code 102; the loop continues with
                        // the next clone info.
                        resourceCloneInfo.MountResult.SDError = 102;
                        resourceCloneInfo.MountResult.Message = exception.Message;
                        PelnetiaLogger.LogError(resourceCloneInfo.MountResult.Message);
                    }
                } 
            }
			finally
			{
				PelnetiaLogger.LogEndFunction();
			}
        }

        /// <summary>
        /// Dismount Resource
        /// </summary>
        /// 
        /// <param name="dismountResourceRequest"> DismountResourceRequest</param>
        /// 
        /// <returns>SDMessage</returns>
        public SDMessage DismountResource(DismountResourceRequest dismountResourceRequest)
        {
            // Only errors of single items are recorded, in each clone info's MountResult; this
            // response keeps SDError 0 unless an exception leaves the method.
            SDMessage response = new SDMessage();
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response.SDError = 0;
                SDVserverManagement vServerProvider = StorageServiceProviderFactory.VserverManagementServiceProvider;
                SDVolumeManagement volumeProvider = StorageServiceProviderFactory.VolumeManagementServiceProvider;
                // Clone infos are processed in parallel, and each adds its own MountResult to the
                // request's list.
                System.Threading.Tasks.Parallel.ForEach(dismountResourceRequest.ResourceCloneInfos, cloneInfo =>
                {
                    SDStorageVolume storageVolume = cloneInfo.OriginalStorageResource as SDStorageVolume;
                    dismountResourceRequest.MountResults.Add(cloneInfo.MountResult);
                    // A volume already on the "default" policy needs no export change and goes
                    // straight to recording its source.
                    if (storageVolume.ExportPolicy != "default")
                    {
                        try
                        {
                            // The volume is switched to "default" first, so the old policy is no
                            // longer attached to it when its removal is attempted next.
                            UpdateExportPolicyRequest updateExportPolicyRequest = new UpdateExportPolicyRequest(dismountResourceRequest);
                            updateExportPolicyRequest.ExportPolicy = "default";
                            updateExportPolicyRequest.StorageSystem = dismountResourceRequest.StorageSystemId;
                            updateExportPolicyRequest.Volume = storageVolume.Name;
                            var updateExportPolicyResponse = volumeProvider.UpdateExportPolicy(updateExportPolicyRequest);
                            if (updateExportPolicyResponse.Result == null || updateExportPolicyResponse.Result.SDError != 0)
                            {
                                cloneInfo.MountResult.SDError = updateExportPolicyResponse.Result.SDError;
                                cloneInfo.MountResult.Message = updateExportPolicyResponse.Result.Message;
                                PelnetiaLogger.LogError(cloneInfo.MountResult.Message);
                                return;
                            }

                            RemoveExportPolicyRequest removeExportPolicyRequest = new RemoveExportPolicyRequest(dismountResourceRequest);
                            // The policy removed is the one the volume had before the switch, read
                            // from the stored volume object.
                            removeExportPolicyRequest.Name = storageVolume.ExportPolicy;
                            removeExportPolicyRequest.StorageSystem = dismountResourceRequest.StorageSystemId;
                            var removeExportPolicyResponse = vServerProvider.RemoveExportPolicy(removeExportPolicyRequest);
                            if (removeExportPolicyResponse.Result == null || removeExportPolicyResponse.Result.SDError != 0)
                            {
                                cloneInfo.MountResult.SDError = removeExportPolicyResponse.Result.SDError;
                                cloneInfo.MountResult.Message = removeExportPolicyResponse.Result.Message;
                                PelnetiaLogger.LogError(cloneInfo.MountResult.Message);
                                return;
                            }
                        }
                        catch (Exception e)
                        {
                            // An error whose message contains "Ruleset is in use by a volume" is
                            // ignored, and the item goes on to record its source as a success.
                            if (!e.Message.Contains("Ruleset is in use by a volume"))
                            {
                                PelnetiaLogger.LogError(e.Message);
                                cloneInfo.MountResult.SDError = 102;
                                cloneInfo.MountResult.Message = e.Message;
                                return;
                            }
                        }
                    }
                    // Only Source is set on dismount; Clone is left empty in this result.
                    cloneInfo.MountResult.MountedResource = new MountedResource();
                    cloneInfo.MountResult.MountedResource.Source = storageVolume;
                });
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }
        /// <summary>
        /// Delete CloneResources
        /// </summary>
        /// 
        /// <param name="deleteCloneResourcesRequest">DeleteCloneResourcesRequest</param>
        /// 
        /// <returns>DeleteCloneResourcesResponse</returns>
        public DeleteCloneResourcesResponse DeleteCloneResources(DeleteCloneResourcesRequest deleteCloneResourcesRequest)
        {
            PelnetiaLogger.LogBeginFunction();
            DeleteCloneResourcesResponse response = new DeleteCloneResourcesResponse();
            try
            {
                // Only volumes marked as flex clones are deleted; for any other volume the
                // response is returned unchanged.
                if (deleteCloneResourcesRequest.CloneVolume.IsFlexClone == true)
                {
                    DeleteVolumeRequest request = new DeleteVolumeRequest(deleteCloneResourcesRequest);
                    request.StorageSystemId = deleteCloneResourcesRequest.StorageSystemId;
                    request.VolumeName = deleteCloneResourcesRequest.CloneVolume.Name;
                    DeleteVolumeResponse deleteVolumeResponse = MountStrategyHelper.DeleteVolume(request);
                    // On failure the provider's whole Result object replaces the response's
                    // Result, carrying its code and message.
                    if (deleteVolumeResponse == null || deleteVolumeResponse.Result.SDError != 0)
                    {
                        response.Result = deleteVolumeResponse.Result;
                        PelnetiaLogger.LogError(deleteVolumeResponse.Result.Message);
                    }
                }
            }
            catch (Exception exception)
            {
                // Exceptions become code 102 with the exception text instead of leaving the
                // method.
                response.Result.SDError = 102;
                response.Result.Message = exception.Message;
                PelnetiaLogger.LogError(exception.Message);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }
    }
}

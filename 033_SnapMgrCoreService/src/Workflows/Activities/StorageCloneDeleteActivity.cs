/*
 * Unmounts the storage behind clones that are being deleted. Execute walks every clone's component
 * mappings and sorts each storage-system resource into one of two lists: a directory contributes
 * its volume as an NFS resource, and anything else goes in as a SAN resource. Each non-empty list
 * is passed, with the request, to CloneHelper.UnMount, NFS first. A non-zero SDError from either
 * response is copied into the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SnapMgrContracts.Workflow;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrHelper;

namespace SnapMgrCoreService.Workflows.Activities
{
    class StorageCloneDeleteActivity : SmActivity
    {
        public StorageCloneDeleteActivity()
        {
            this.Name = "Storage Resource Clone Delete";
            // Flags the activity with ContinueOnError, as VirtualResourceCloneDelete and
            // UnRegisterCloneActivity also do.
            ContinueOnError = true;
        }
        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            SMResult result = new SMResult();
            try
            {
                SmDeleteCloneRequest cloneRequest = request as SmDeleteCloneRequest;
                List<CloneResource> nfsresources = new List<CloneResource>();
                List<CloneResource> sanresources = new List<CloneResource>();
                    foreach (var data in cloneRequest.clones)
                    {
                        foreach (var cloneComponents in data.CloneComponents.CloneComponentMapping)
                        {
                            foreach (var storageSystemResource in cloneComponents.clonestorageFootPrint.StorageSystemResources)
                            {
                                CloneResource resource = new CloneResource();
                                // A directory is unmounted through its containing volume, so
                                // several directories on one volume are meant to collapse into a
                                // single NFS entry.
                                if (storageSystemResource is SDStorageSystemDirectory)
                                {
                                    LogUtility.WriteLog("Passing volume information for storage system directory " + storageSystemResource.Name);
                                    resource.Resource =(storageSystemResource as SDStorageSystemDirectory).Volume;
                                    // Contains compares using CloneResource's equality, so whether
                                    // a repeated volume or resource is skipped depends on how that
                                    // type compares the fresh instances built on each pass.
                                    if (!nfsresources.Contains(resource))
                                    {
                                        LogUtility.WriteLog("Adding nfs resource");
                                        nfsresources.Add(resource);
                                    }
                                }
                                else
                                {
                                    resource.Resource = storageSystemResource;
                                    LogUtility.WriteLog("San resource is " + resource.Resource.Name);
                                    if (!sanresources.Contains(resource))
                                    {
                                        LogUtility.WriteLog("Adding san resource " + resource.Resource.Name);
                                        sanresources.Add(resource);
                                    }

                                }
                            }
                        }
                    }
                LogUtility.WriteLog("calling unmount");
                DismountCloneResponse nfsdismountCloneResponse;
                // An empty list skips its UnMount call, so a request that has only NFS or only SAN
                // resources makes just one call.
                if (nfsresources.Count > 0)
                {
                    nfsdismountCloneResponse = CloneHelper.UnMount(nfsresources, cloneRequest);
                    if ((nfsdismountCloneResponse != null) && (nfsdismountCloneResponse.Result != null) && (nfsdismountCloneResponse.Result.SDError != 0))
                    {
                        result.Set(nfsdismountCloneResponse.Result.SDError, nfsdismountCloneResponse.Result.Message);
                    }

                }

                if (sanresources.Count > 0)
                {
                    // Runs after the NFS unmount; if both report errors, this Set is the later one
                    // applied to result.
                    DismountCloneResponse sandismountCloneResponse = CloneHelper.UnMount(sanresources, cloneRequest);
                    if ((sandismountCloneResponse != null) && (sandismountCloneResponse.Result != null) && (sandismountCloneResponse.Result.SDError != 0))
                    {
                        result.Set(sandismountCloneResponse.Result.SDError, sandismountCloneResponse.Result.Message);
                    }

                }
                
            }
            catch (Exception exc)
            {
                // Any exception reports -1 with its message. This includes a request that is not
                // an SmDeleteCloneRequest, which leaves cloneRequest null and throws on first use.
                result.Set(-1, exc.Message);
                SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Error, "Trace: " + exc.StackTrace);
                LogUtility.WriteLog(result._message);
            }
            finally
            {
                LogUtility.WriteLog("StorageCloneDeleteActivity - End");
            }
            return result;
        }

    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Discovery;
using SnapDrive.Resources;


namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// Static helpers that build host-to-storage resource graphs and regroup them by storage system
    /// for backup work.
    /// </summary>
    public static class ResourceGraphHelper
    {
        #region Public Methods

        /// <summary>
        /// This method resolves Resource Graph of a resource list.
        /// </summary>
        /// <param name="resourceList">List of Storage resources</param>
        /// <returns>ResourceGraphInfo cotianing resource graph</returns>
        public static ResourceGraphInfo GetResourceGraphInfo(IEnumerable<SDStorageResource> resourceList, bool getFlexCloneLevel = false)
        {
            // Any failure while building the footprint is rethrown as a PelnetiaException that
            // wraps the original exception, so callers see one error type with the cause kept
            // inside it.
            try
            {
                PelnetiaLogger.LogBeginFunction(); 
                // The second argument is true here, while the mount-based lookup below passes
                // false; the third passes the caller's FlexClone-level choice through unchanged.
                var resourceGraph = HostToStorageConverter.GetStorageFootprint(resourceList, true, getFlexCloneLevel);
                var resourceGraphInfo = new ResourceGraphInfo(resourceGraph);
                return resourceGraphInfo;
            }
            catch (Exception e)
            {
                var ex = new PelnetiaException(SDResources.RESOURCE_ERRORFAILE_423, e);
                PelnetiaLogger.LogError(ex.ToString());
                throw ex;
            }
            finally 
            {
                PelnetiaLogger.LogEndFunction(); 
            }
        }

        /// <summary>
        /// This method seggregates footprint info for a resource into storage systems.
        /// </summary>
        /// <param name="graphInfo">Resource Graph instance</param>
        /// <returns>StoragesystemResourceGraph containing footprint info for each storage system.</returns>
        public static StorageSystemResourceGraphInfo GetResourceGraphInfoPerStorageSystem(ResourceGraphInfo graphInfo)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                var storageSystemResourceGraphInfo = new StorageSystemResourceGraphInfo();

                // Each host resource lands under the storage system reported by its own graph, so
                // resources backed by different storage systems end up in separate groups.
                foreach (var graph in graphInfo.ResourceGraph)
                {
                    var storageSystem = graph.Value.GetStorageSystem();
                    storageSystemResourceGraphInfo.AddGraph(storageSystem, graph.Key, graph.Value); 
                }

                return storageSystemResourceGraphInfo;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction(); 
            }
        }

        /// <summary>
        /// This method seggregates footprint info for a resource list into storage systems.
        /// </summary>
        /// <param name="resourceList">a list of storage resources</param>
        /// <returns>StoragesystemResourceGraph containing footprint info for each storage system.</returns>
        public static StorageSystemResourceGraphInfo GetResourceGraphInfoPerStorageSystem(IEnumerable<SDStorageResource> resourceList)
        {
            // Declared outside the try so the finally block can release the intermediate graph
            // whether or not grouping succeeds.
            ResourceGraphInfo rGraphInfo = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                rGraphInfo = GetResourceGraphInfo(resourceList);
                var storageSystemResourceGraphInfo = GetResourceGraphInfoPerStorageSystem(rGraphInfo);
                return storageSystemResourceGraphInfo;
            }
            finally
            {
                // The grouped result is returned to the caller, and only the intermediate
                // ResourceGraphInfo is released here.
                rGraphInfo = rGraphInfo.Release();
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Returns a storage system to resource  graph dictionary for the resource list.
        /// </summary>
        /// <param name="resourceList">a list of storage resources</param>
        /// <returns>map containing storage system to resource graph dictionary</returns>
        public static StorageSystemResourceGraphInfo GetStorageSystemIndexedGraph(IEnumerable<SDStorageResource> resourceList)
        {
            ResourceGraphInfo rGraphInfo = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                rGraphInfo = GetResourceGraphInfo(resourceList);
                var error = string.Empty;
                // Only a full failure stops the work; a partial layout, where just some resources
                // failed to map, still goes on to grouping.
                ResourceLayOutState layoutState = rGraphInfo.GetResourceLayOutState(out error);
                if(layoutState == ResourceLayOutState.error)
                {
                    // The resource message and the collected per-resource errors are joined with a
                    // newline so the user sees which resources failed.
                    PelnetiaException ex = new PelnetiaException(SDResources.RESOURCE_FAILEDTODE_424 + Environment.NewLine + error, SDResources.BACKUPMA_PLEASEMAKE_349);
                    PelnetiaLogger.LogError(ex.Message);
                    throw ex;
                }
                var storageSystemRGraphInfo = GetResourceGraphInfoPerStorageSystem(rGraphInfo);
                
                return storageSystemRGraphInfo;
            }
            finally
            {
                rGraphInfo = rGraphInfo.Release();
                PelnetiaLogger.LogEndFunction();
            }
        }
        #endregion Public Methods

        /// <summary>
        /// This method would give the Storage graph from the mounts.
        /// In case of non-mount, it would send all the portable storage objects.
        /// </summary>
        /// <param name="mounts"></param>
        /// <returns>Storage Graph</returns>
        public static Dictionary<SDStorageResource, SDStorageObjectGraph>
            GetResourceStorageObjectGraphsFromMounts(List<string> mounts)
        {

            Dictionary<SDStorageResource, SDStorageObjectGraph> scope = null;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                // An empty mount list means the whole host is enumerated, not just particular
                // mounts.
                if (mounts.Count > 0)
                {
                    List<SDStorageResource> hostResources = new List<SDStorageResource>();

                    foreach (string mount in mounts)
                    {
                        // Look up the underlying resource for each mount.
                        SDStorageResource hostResource = PathUtils.GetStorageResourceFromPath(mount, false);

                        if (hostResource != null)
                        {
                            PelnetiaLogger.LogTrace(String.Format("add hostResource '{0}'", hostResource));
                            hostResources.Add(hostResource);
                        }
                        else
                        {
                            // A mount that resolves to no resource stops the whole lookup instead
                            // of being skipped.
                            string message = SDResources.HYPERVVM_NULLCIFSSH_280;
                            PelnetiaLogger.LogError(String.Format(message));
                            throw new PelnetiaException(message);
                        }
                    }

                    scope = HostToStorageConverter.GetStorageFootprint(hostResources, false, false);
                }
                else
                {
                    // Enumerates every file system on the local machine when no mounts are given.
                    scope = HostFileSystemToStorageResolver.GetResources(Environment.MachineName, null, true, false);
                }

                // A null result and an empty map are both reported with the same disk enumeration
                // failure message.
                if (scope == null)
                {
                    throw (new PelnetiaException(SDResources.ENUM_DISKS_FAILED));
                }

                IEnumerable<SDStorageObjectGraph> sgs = scope.Select(resObject => resObject.Value);

                if ((sgs == null) || (sgs.Count() <= 0))
                {
                    throw (new PelnetiaException(SDResources.ENUM_DISKS_FAILED));
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and then rethrown wrapped in a PelnetiaException that keeps the
                // original cause.
                PelnetiaLogger.LogError(ex);
                var e = new PelnetiaException("Failed to get storage object graph map from mount", ex);
                throw e;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            // Only a successful lookup reaches this return; failures are thrown above.
            return scope;
        }
    }
}

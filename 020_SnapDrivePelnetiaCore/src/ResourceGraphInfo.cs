/*
 * Holds a map from each host storage resource to its storage object graph and answers queries over
 * it: the volumes and volume names behind the resources, the directories or relative physical path
 * for a resource name, the graph for a resource, the host resources, file systems and LUNs.
 * GetResourceLayOutState sums up the per-graph ErrorCode values as ok, partial or error and joins
 * their messages. Instances start empty and are filled through AddResourceGraph, or wrap a
 * dictionary passed in. Several queries return null, not an empty result, when the map is null or
 * empty, so callers must check for both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// This class contains Resource Graph for list of storage resources.
    /// </summary>
    public class ResourceGraphInfo
    {
        /// <summary>
        /// dictionary containing Resource object and resource graph
        /// </summary>
        public Dictionary<SDStorageResource, SDStorageObjectGraph> ResourceGraph { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public ResourceGraphInfo()
        {
            // Starts with an empty dictionary so AddResourceGraph can be called straight away
            // without a null check.
            ResourceGraph = new Dictionary<SDStorageResource, SDStorageObjectGraph>();
        }

        /// <summary>
        /// Constructor with Resource Graph dictionary
        /// </summary>
        /// <param name="graph">Resource object and graph map</param>
        public ResourceGraphInfo(Dictionary<SDStorageResource, SDStorageObjectGraph> graph)
        {
            // Keeps the caller's dictionary itself rather than a copy, so later changes made
            // through either reference are seen by both; null is not rejected here.
            this.ResourceGraph = graph; 
        }

        /// <summary>
        /// Add <Resource, Resource Graph> to dictionary
        /// </summary>
        /// <param name="resource">Storage resource</param>
        /// <param name="graph">Resource Graph</param>
        public void AddResourceGraph(SDStorageResource resource, SDStorageObjectGraph graph)
        {
            // The indexer adds a new key or replaces the graph of an existing equal key, so adding
            // the same resource twice keeps the last graph instead of throwing as Add would.
            this.ResourceGraph[resource] = graph;
        }

        /// <summary>
        /// From resource graph info find volume list
        /// </summary>
        /// <returns>List of volume names</returns>
        public IEnumerable<string> GetStorageVolumeList()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction(); 
                var volumes = this.GetStorageVolumes();
                // Distinct uses the default string comparer, so it is case-sensitive: volumes
                // named vol1, vol1 and Vol1 give vol1 and Vol1. The query is deferred and runs
                // when the caller enumerates it, after the finally block has already logged the
                // end of the function.
                var volumeList = volumes.Select(volume => volume.Name).Distinct(); 
                return volumeList;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction(); 
            }
        }

        /// <summary>
        /// Iterate the reource graph to find all the volumes
        /// </summary>
        /// <returns>List of volumes</returns>
        public IEnumerable<SDStorageVolume> GetStorageVolumes()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                List<SDStorageVolume> volumes = new List<SDStorageVolume>();
                // Volumes from every graph are appended in dictionary order; a volume shared by
                // two resources appears twice here, and only GetStorageVolumeList removes
                // duplicates by name.
                foreach (var graph in ResourceGraph)
                {
                    IEnumerable<SDStorageVolume> volumesFromGraph = graph.Value.GetStorageVolumes();
                    // Graphs that return null or no volumes are skipped, so the result is an empty
                    // list, never null, when nothing is found.
                    if (volumesFromGraph != null && volumesFromGraph.Count() > 0)
                    {
                        volumes.AddRange(volumesFromGraph);
                    }
                }
                return volumes;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }    
        }

        /// <summary>
        /// Finds the entry whose resource name equals the given path, ignoring case, and returns
        /// that graph's storage system directories.
        /// </summary>
        public IEnumerable<SDStorageSystemDirectory> GetStorageSystemDirectories(string path)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // An empty path and an empty or null map both give null rather than an empty
                // sequence.
                if (string.IsNullOrEmpty(path))
                {
                    PelnetiaLogger.LogTrace("Path is null"); 
                    return null; 
                }

                if (ResourceGraph == null || ResourceGraph.Count <= 0)
                {
                    PelnetiaLogger.LogTrace("Graph is null"); 
                    return null;
                }

                var entryResourceGraph = from itrGraph in ResourceGraph
                                         select itrGraph;
                
                // Both names are lower-cased before comparing, so the match is case-insensitive;
                // the query before this one only passes the entries through unchanged.
                var volumes = from itrGraph in entryResourceGraph
                              where itrGraph.Key.ResourceName.ToLower() == path.ToLower()
                              select itrGraph.Value;

                // Returns null if no resource with a non-null graph matches the path; when several
                // match, only the first one's directories are returned.
                var directories = (from graph in volumes
                                  where graph != null
                                  select graph.GetStorageSystemDirectories()).FirstOrDefault();
                return directories; 
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Given storage object get a list of storage volume object
        /// </summary>
        /// <param name="resource">Storage object</param>
        /// <returns>List of storage volume object</returns>
        public IEnumerable<SDStorageVolume> GetStorageVolumes(SDStorageResource resource)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (resource == null)
                {
                    PelnetiaLogger.LogTrace("Resource is null"); 
                    return null;
                }

                List<SDStorageVolume> volumes = new List<SDStorageVolume>(); 
                // The dictionary indexer throws KeyNotFoundException when the resource is not a
                // key. The volumes are copied into a new list, so the result is empty, not null,
                // when the graph has none.
                IEnumerable<SDStorageVolume> volumesFromGraph = this.ResourceGraph[resource].GetStorageVolumes();
                if (volumesFromGraph != null && volumesFromGraph.Count() > 0)
                {
                    volumes.AddRange(volumesFromGraph);
                }
                return volumes;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }    
        }

        /// <summary>
        /// Determines whether there were any failures in getting the resource graph info 
        /// - Note that we might sometimes get "partial errors"
        /// </summary>
        /// <param name="error"></param>
        /// <returns>ResourceLayOutState.error or ResourceLayOutState.partial or ResourceLayOutState.ok</returns>
        public ResourceLayOutState GetResourceLayOutState(out string error)
        {
            error = string.Empty;
            // Error is the state the method falls back to; every path below overwrites it before
            // returning.
            ResourceLayOutState layoutState = ResourceLayOutState.error;
            // With no graphs at all, the state is error with a fixed message, whatever caused the
            // map to be empty.
            if (this.ResourceGraph == null || this.ResourceGraph.Count <= 0)
            {
                layoutState = ResourceLayOutState.error;
                error = SDResources.RESOURCE_ERRORCOULD_425;
                return layoutState;
            }
            // A graph counts as failed when its ErrorCode is non-zero. The query is deferred, so
            // each Count() below runs it again over the values.
            IEnumerable<SDStorageObjectGraph> errorResources = from graph in this.ResourceGraph.Values
                                                               where graph.ErrorCode != 0
                                                               select graph;

            if (errorResources == null || errorResources.Count() <= 0)
            {
                layoutState = ResourceLayOutState.ok;
                return layoutState;
            }
            // The state is error only when every graph failed and partial when some did: with
            // three graphs, one failure gives partial and three failures give error.
            if (errorResources.Count() == this.ResourceGraph.Values.Count())
            {
                layoutState = ResourceLayOutState.error;
            }
            else
            {
                layoutState = ResourceLayOutState.partial;
            }
            // Only non-empty messages are kept; if every failed graph has an empty message, a
            // generic resource text is used instead.
            IEnumerable<string> errorMessages = from graph in errorResources select graph.ErrorMessage into message where !String.IsNullOrEmpty(message) select message;
            if (errorMessages == null || errorMessages.Count() <= 0)
            {
                error = SDResources.RESOURCE_ERRORCOULD_426;
            }
            else
            {
                // Joins the messages with new lines: "a" and "b" become "a", a new line, then "b";
                // a single message is returned unchanged.
                error = errorMessages.Aggregate((message, messageAppend) => message + Environment.NewLine + messageAppend);
            }
            return layoutState; 
        }

        /// <summary>
        /// Given a resource path, find its relative path from the mount point in Vfiler context
        /// </summary>
        /// <param name="resourceName">Resource name</param>
        /// <returns>relative path</returns>
        public string GetRelativePhysicalPath(string resourceName)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (string.IsNullOrEmpty(resourceName))
                {
                    return null;
                }
                PelnetiaLogger.LogTrace(string.Format("Resource name: {0}", resourceName));

                // Every entry is checked against the name, ignoring case. An entry that matches
                // but yields a null or empty relative path does not end the search; a later
                // matching entry may still supply one.
                foreach (var resourceGraph in this.ResourceGraph)
                {
                    PelnetiaLogger.LogTrace(string.Format("Resource name in Graph : {0}", resourceGraph.Key.ResourceName));

                    if (string.Compare(resourceGraph.Key.ResourceName, resourceName, true) == 0)
                    {
                        PelnetiaLogger.LogTrace(string.Format("SDStorageObjectGraph::GetRelativePhysicalPath({0})", resourceGraph.Key.ResourceName));
                        string relativePath = resourceGraph.Value.GetRelativePhysicalPath(resourceName);

                        PelnetiaLogger.LogTrace(string.Format("Returned RelativePhysicalPath: {0} - {1}", relativePath, resourceName));
                        if (relativePath != null && !String.IsNullOrEmpty(relativePath))
                        {
                            return relativePath;
                        }
                    }
                }
                PelnetiaLogger.LogTrace(string.Format("RelativePhysicalPath is null for Resource {0}", resourceName));
                return null;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }


        /// <summary>
        /// Returns the first graph in dictionary order whose key has the same ResourceType as the
        /// given resource and whose name matches the resource name or the same name with a slash
        /// added.
        /// </summary>
        public SDStorageObjectGraph GetStorageObjectGraph(SDStorageResource storageResource, bool checkFileSystemLevel=false)
        {
            if (ResourceGraph == null)
            {
                return null;
            }

            // try with mount point with slash
            string mountPointWithSlash = PathUtils.AddSlashForMountPointPath(storageResource.ResourceName);
            // The file-system-level mode needs an exact, case-insensitive name match; the other
            // mode uses CaseInsensitiveContains instead of equality.
            if (checkFileSystemLevel)
            {
                foreach (var graph in ResourceGraph)
                {
                    if (graph.Key.ResourceType == storageResource.ResourceType)
                    {
                        if (graph.Key.ResourceName.Equals(storageResource.ResourceName, StringComparison.OrdinalIgnoreCase)  ||
                            graph.Key.ResourceName.Equals(mountPointWithSlash, StringComparison.OrdinalIgnoreCase))
                        {
                            return graph.Value; 
                        }
                    }

                }
            }
            else
            {
                foreach (var graph in ResourceGraph)
                {
                    if (graph.Key.ResourceType == storageResource.ResourceType)
                    {
                        if (graph.Key.ResourceName.CaseInsensitiveContains(storageResource.ResourceName) ||
                            graph.Key.ResourceName.CaseInsensitiveContains(mountPointWithSlash))
                        {
                            return graph.Value; 
                        }
                    }
                }
            }
            

            // Null means the map is null, or no entry of the same resource type passed the name
            // test.
            return null; 
        }

        /// <summary>
        /// Returns a new list of the keys, so changing it does not touch the map; an empty map
        /// gives null, not an empty list.
        /// </summary>
        public List<SDStorageResource> GetHostReesources()
        {
            if (ResourceGraph == null || ResourceGraph.Keys == null || ResourceGraph.Keys.Count <= 0)
            {
                return null;
            }
            
            List<SDStorageResource> resourceList = new List<SDStorageResource>(); 
            resourceList.AddRange(ResourceGraph.Keys); 
            return resourceList; 

        }

        public IEnumerable<SDFilesystem> GetSDFileSystems()
        {
            if (ResourceGraph == null || ResourceGraph.Keys == null || ResourceGraph.Keys.Count <= 0)
            {
                return null;
            }

            // Keeps only the keys that can be cast to SDFilesystem. The query is deferred, so keys
            // added before it is enumerated are included.
            var fileSystems = from resource in ResourceGraph.Keys select resource
                              into resources where resources as SDFilesystem != null
                              select resources as SDFilesystem;

            return fileSystems;
        }

        public List<SDStorageSystemLUN> GetSDStorageSystemLUNs()
        {
            var sdStorageSystemLUNs = new List<SDStorageSystemLUN>();

            if (ResourceGraph == null || ResourceGraph.Values == null || ResourceGraph.Values.Count <= 0)
            {
                return null;
            }

            // Flattens the footprints of every graph into one sequence before looking for LUNs
            // among them.
            var sdStorageFootprints = from storageObject in ResourceGraph.Values
                                      from graphFootprint in storageObject.Graph
                                      select graphFootprint;

            foreach (var stgFootprint in sdStorageFootprints)
            {
                // Footprints whose storage system resource is not a LUN are skipped, so the result
                // can be an empty list, while an empty map gives null.
                var sdStorageSystemLun = stgFootprint.StorageSystemResource as SDStorageSystemLUN;
                if (sdStorageSystemLun != null)
                {
                    sdStorageSystemLUNs.Add(sdStorageSystemLun);
                }
            }

            return sdStorageSystemLUNs;
        }
    }
}

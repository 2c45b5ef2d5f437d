using System;
using System.Collections.Generic;
using System.Linq;


using System.Runtime.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// Encapsulates the entire traversal path of a storagefile over different storage technologies. <br/>
    /// Host storage file objects are obtained as a result of the associations between various protocols. <br/>
    /// Collection of Files obtained for all the associations. <br/>
    /// </summary>
    [Serializable()]
    [DataContract(Namespace = "")]
        public class SDStorageObjectGraph
    {

        [DataMember()]
        public SDStorageResource HostResource { get; set; }

        [DataMember()]
        public List<SDStorageFootprint> StorageGraph { get; set; }

        [DataMember()]
        public string ErrorMessage { get; set; }

        [DataMember()]
        public int ErrorCode { get; set; }

        /// <summary>
        /// Read-only view of StorageGraph; it is not a data member and returns the same list
        /// instance.
        /// </summary>
        public IEnumerable<SDStorageFootprint> Graph
        {
            get
            {
                return StorageGraph;
            }
        }

        /// <summary>
        /// A null edge sequence gives an empty graph rather than a null StorageGraph.
        /// </summary>
        public SDStorageObjectGraph(SDStorageResource resource, IEnumerable<SDStorageFootprint> graphEdges)
        {
            this.HostResource = resource;
            StorageGraph = new List<SDStorageFootprint>();
            if (graphEdges != null)
                StorageGraph.AddRange(graphEdges);
        }

        public SDStorageObjectGraph(SDStorageResource resource)
        {
            this.HostResource = resource;
            StorageGraph = new List<SDStorageFootprint>();
        }

        /// <summary>
        /// Parameterless constructor gives a non-null host resource and empty graph.
        /// </summary>
        public SDStorageObjectGraph()
        {
            HostResource = new SDStorageResource();
            StorageGraph = new List<SDStorageFootprint>();
        }

        /// <summary>
        /// Adds an edge to the Storage Graph
        /// </summary>
        public void AddEdge(SDStorageFootprint edge)
        {
            if (edge != null)
                this.StorageGraph.Add(edge);
            else
                throw new ArgumentNullException("edge is null");
        }

        /// <summary>
        /// Edges are added one by one; a null item throws partway through, leaving the earlier
        /// edges already added.
        /// </summary>
        public void AddEdge(IEnumerable<SDStorageFootprint> edges)
        {
            if (edges != null)
            {
                foreach (SDStorageFootprint footprint in edges)
                {
                    AddEdge(footprint);
                }
            }
            else
            {
                throw new ArgumentNullException("edges enumerable is null");
            }
        }

        /// <summary>
        /// Using the SDStorageObjectGraph object, gets the collection of syustem directories that participate in the graph.
        /// </summary>
        /// <returns>collection of SDStorageSystemDirectory objects</returns>
        public IEnumerable<SDStorageSystemDirectory> GetStorageSystemDirectories()
        {
            if (StorageGraph != null && StorageGraph.Count > 0)
            {
                IEnumerable<SDStorageSystemDirectory> storageSystemDirectories = (from footprint in StorageGraph
                                                                                  select (footprint.StorageSystemResource as SDStorageSystemDirectory) into resource
                                                                                  where resource != null
                                                                                  select resource);
                return storageSystemDirectories;
            }
            else
                return null;
        }

        /// <summary>
        /// Gets the collection of SDStorageVolume objects in the object graph
        /// </summary>
        /// <returns>Collection of SDStorageVolume objects in the object graph, else null if no such objects are found</returns>
        public IEnumerable<SDStorageVolume> GetStorageVolumes()
        {
            if (this.StorageGraph != null && this.StorageGraph.Count > 0)
            {
                // Keeps only footprints whose storage resource implements ISDStorageSystemResource
                // and has a volume; the range variable named HostResource shadows the property
                // inside the query.
                IEnumerable<SDStorageVolume> volumes = (from footprint in StorageGraph
                                                        select (footprint.StorageSystemResource as ISDStorageSystemResource) into resource
                                                        where resource != null
                                                        select resource into HostResource
                                                        select HostResource.Volume into volume
                                                        where volume != null
                                                        select volume);
                return volumes;
            }
            return null;
        }

        /// <summary>
        /// Gets the list of strings of SDStorageVolume names in the object graph
        /// </summary>
        /// <returns>Collection of strings of SDStorageVolume names in the object graph, else null if no such objects are found</returns>
        public IEnumerable<string> GetStorageVolumeList()
        {
            IEnumerable<SDStorageVolume> volumes = GetStorageVolumes();
           
                // Count() enumerates the lazy volume query once here and again when the caller
                // reads the names.
                if (volumes != null && volumes.Count() > 0)
                {
                    IEnumerable<string> volumenames = (from volume in volumes
                                                       select volume.Name);

                    return volumenames;
                }
            
            return null;
        }

        /// <summary>
        /// Returns the Vserver of the first volume found, or an empty string when the graph has no
        /// volumes.
        /// </summary>
        public string GetStorageSystem()
        {
            IEnumerable<SDStorageVolume> volumes = GetStorageVolumes();

            if (volumes != null && volumes.Count() > 0)
            {
                IEnumerable<string> vservers = (from resource in volumes
                                                   select resource.Vserver);

                    return vservers.ElementAt(0);
                    
            }
                    return string.Empty;
        }

        /// <summary>
        /// return false if there is an error message or if storage graph is empty
        /// </summary>
        /// <param name="error">error message from object graph or "Unknown Error" if fp is null or 'Failed to determine storage layout for fp.ToString()' if fp not null</param>
        /// <returns>true or false, depending on error message state</returns>
        public bool IsValid(out string error)
        {
            // A zero ErrorCode alone means valid, even when the graph is empty; the error text is
            // built only for non-zero codes.
            bool result = true;
            error = string.Empty;
            if (ErrorCode == 0)
                return result;
            else
                result = false;
            string fpstr = string.Empty;

            if (HostResource != null)
                fpstr = this.HostResource.ToString();

            // Falls back to a generic message when ErrorMessage is null or empty; an empty graph
            // appends a further note.
            if (ErrorCode != 0)
                error = (!string.IsNullOrEmpty(this.ErrorMessage) ? ErrorMessage : "The storage layout could not determined due to an unknown error");
            if ((StorageGraph == null) || (StorageGraph.Count() <= 0))
                error += "The storage layout is empty/unknown";

            // Example: host "C:\\data" with message "X" gives "Failed to determine storage layout
            // for [C:\\data]. X".
            error = string.Format("Failed to determine storage layout for [{0}]. {1}", fpstr, error);
            return result;
        }

        /// <summary>
        /// Returns the relative physical path of the first directory footprint whose host resource
        /// name matches case-insensitively; null for no match, an empty graph or a null name.
        /// </summary>
        public string GetRelativePhysicalPath(string resourceName)
        {
            try
            {
                if ((StorageGraph == null) || (StorageGraph.Count <= 0) || (resourceName == null))
                {
                    return null;
                }

                foreach (SDStorageFootprint footprint in this.StorageGraph)
                {
                    SDStorageSystemDirectory sysdir = footprint.StorageSystemResource as SDStorageSystemDirectory;

                    if ((sysdir != null) && (sysdir.ResourceName != null) && (string.Compare(footprint.HostResource.ResourceName, resourceName, true) == 0))
                    {
                        return sysdir.RelativePhysicalPath;
                    }
                }
                return null;
            }
            catch (System.InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>
        /// Assumes only one StorageSystemResource is returned for the storage traversal.   Until the return type
        /// is a ISDStorageResource only a single storage system resource provider (array) will be returned from this call.
        /// </summary>
        public ISDStorageSystemResource GetStorageSystemResource()
        {
            if (this.StorageGraph == null)
                return null;
            if (this.StorageGraph.Count <= 0)
                return null;
            ISDStorageSystemResource storageSystemResource = null;
            foreach (SDStorageFootprint footprint in this.StorageGraph)
            {
                storageSystemResource = footprint.StorageSystemResource as ISDStorageSystemResource;                
            }
            return storageSystemResource;
        }

        /// <summary>
        /// Assumes only one StorageSystemResource is returned for the storage traversal.   Until the return type
        /// is a ISDStorageResource only a single storage system resource provider (array) will be returned from this call.
        /// </summary>
        public SDStorageFootprint GetStorageFootPrint()
        {
            if (this.StorageGraph == null)
                return null;
            if (this.StorageGraph.Count <= 0)
                return null;
            return StorageGraph.First();
        }

    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Core.Discovery
{
    /// <summary>
    /// Class which converts Host resource to its corresponding storage resource
    /// </summary>
    public class HostFileSystemToStorageResolver : IHostToStorageConverter
    {

        /// <summary>
        /// Converts the File system to equivalent storage object.If required
        ///     provides the volume level information.
        /// </summary>
        /// <param name="hostResources">Host resources for which storage information is required</param>
        /// <param name="getDetailedInfo">Flag indicating whether information about a volume is required</param>
        /// <param name="getFlexCloneLevel">Flag indicating whether the flex clone level of the volumes is required</param>
        /// <returns>
        /// Storage object graphs mapped to each of the host resources
        /// </returns>
        public Dictionary<SDStorageResource, SDStorageObjectGraph> Convert(IEnumerable<SDStorageResource> hostResources, bool getDetailedInfo = false, bool getFlexCloneLevel = false)
        {
            // Stays null if the resolver throws, so callers get null rather than an empty
            // dictionary on failure.
            Dictionary<SDStorageResource, SDStorageObjectGraph> hostResourceAndStorageResource = null;
            PelnetiaLogger.LogBeginFunction();
            try
            {
                // Exceptions are logged and swallowed here; nothing propagates to the caller.
                hostResourceAndStorageResource = StorageResolverFactory.Resolver.Convert(hostResources, getDetailedInfo, getFlexCloneLevel);

            }
            catch (PelnetiaException e)
            {
                PelnetiaLogger.LogError(string.Format("Convert caught PELNETIA exception. Error code: {0}. Details: {1} ",
                    e.ErrorCode, e.Message));
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(string.Format("Convert caught exception. Details: {0}", ex.Message));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return hostResourceAndStorageResource;
        }

        /// <summary>
        /// Gets the resources of the host on the given storage systems with their storage object graphs.
        ///     If required provides the volume level information.
        /// </summary>
        /// <param name="hostName">Host whose resources are required</param>
        /// <param name="storageSystems">Storage systems to look up</param>
        /// <param name="getDetailedInfo">Flag indicating whether information about a volume is required</param>
        /// <param name="getFlexCloneLevel">Flag indicating whether the flex clone level of the volumes is required</param>
        /// <returns>
        /// Storage object graphs mapped to each of the resources
        /// </returns>
        public static Dictionary<SDStorageResource, SDStorageObjectGraph> GetResources(string hostName,
            IEnumerable<SDStorageSystemId> storageSystems, bool getDetailedInfo = false, bool getFlexCloneLevel = false)
        {
            PelnetiaLogger.LogBeginFunction();
            // Starts empty so the Count check below can tell whether any storage graphs were taken
            // from the first lookup.
            Dictionary<SDStorageResource, SDStorageObjectGraph> resourceObjectGraphs = new Dictionary<SDStorageResource, SDStorageObjectGraph>();
            Dictionary<SDStorageResource, SDStorageObjectGraph> ontapResourceObjectGraphs = null;
            Dictionary<SDStorageResource, SDStorageObjectGraph> nonOntapResourceObjectGraphs = null;
            StorageSystemOSType nonOntapStorageSystemsOSType = StorageSystemOSType.DataOntap;
            try
            {
                // One call returns the Default-type graphs and, through out parameters, the
                // other-type graphs with their OS type.
                ontapResourceObjectGraphs = StorageResolverFactory.Resolver.GetResourceObjectGraphs(hostName, storageSystems, out nonOntapStorageSystemsOSType, out nonOntapResourceObjectGraphs);
                // Volume details are filled in only on the Default-type graphs.
                if (getDetailedInfo)
                {
                    StorageFootprintResolverStrategy.GetStorageFootprintResolver(StorageSystemOSType.DataOntap).SetStorageDetailInfo(ontapResourceObjectGraphs, getFlexCloneLevel);
                }
                // The Default-type graphs are taken first; the other-type graphs are added to them
                // below.
                if (ontapResourceObjectGraphs != null)
                {
                    resourceObjectGraphs = ontapResourceObjectGraphs;
                }
                // If nothing was taken, the other-type dictionary itself is returned; it may be
                // null, which is then passed on.
                if (resourceObjectGraphs.Count() == 0)
                {
                    resourceObjectGraphs = nonOntapResourceObjectGraphs;
                }
                else
                {
                    // Dictionary.Add throws on a duplicate key, so a resource present in both sets
                    // ends in the catch below and the partly merged result is returned.
                    nonOntapResourceObjectGraphs.ToList().ForEach(x => resourceObjectGraphs.Add(x.Key, x.Value));
                }                
            }
            catch (PelnetiaException e)
            {
                PelnetiaLogger.LogError(string.Format("GetResources caught PELNETIA exception. Error code: {0}. Details: {1} ",
                    e.ErrorCode, e.Message));
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(string.Format("GetResources caught exception. Details: {0}", ex.Message));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            // On an exception this may be the empty dictionary, the Default-type graphs, or a
            // partly merged one, depending on where it failed.
            return resourceObjectGraphs;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using SMCoreContracts;
using SnapDrive.Resources;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Storage;

namespace SnapDrive.Pelnetia.ServiceProviders
{
    /// <summary>
    /// Implementation helper methods of SDStorageFootprintProvider class
    /// </summary>
    public class SDStorageFootprintProviderHelper
    {
        /// <summary>
        /// This method takes SDGetActiveStoragesRequest as parameter and sorts the unique storage system to supportedStorageSystemList.
        /// </summary>
        /// <param name="request">SDGetActiveStoragesRequest containing the storage system to be fetched</param>
        /// <param name="supportedStorageSystemList">parameter stores the output in the form of List of string</param>
        public static void SortStorageSystems(SDGetActiveStoragesRequest request, out List<string> supportedStorageSystemList)
        {
            // The list is created before any check so the out parameter is always assigned, even
            // when nothing is requested or an exception is thrown.
            supportedStorageSystemList = new List<string>();
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // A null or empty request is not an error; the caller gets an empty list.
                if (request.StorageSystems == null || request.StorageSystems.Count() <= 0)
                {
                    PelnetiaLogger.LogTrace("No storage system is specified.");
                    return;
                }
                // Names are lower-cased before Distinct, so "SVM1" and "svm1" count as one system
                // and the output holds only lower-case names.
                foreach (string vserver in request.StorageSystems.Select(vserver => vserver.ToLower()).Distinct())
                {
                    SDStorageSystemId storageSystemId = StorageSystemManager.GetStorageSystemId(vserver);
                    // One unknown or unsupported system aborts the whole call, and the entries
                    // already added are discarded along with the exception.
                    if (storageSystemId == null || !StorageSystemManager.IsStorageSystemSupported(storageSystemId))
                    {
                        PelnetiaLogger.LogError(string.Format("The storage system {0} is not registered.", vserver));
                        throw new PelnetiaException(string.Format(SDResources.STORAGE_SYSTEM_NOT_REGISTERED, vserver));
                    }
                    
                    PelnetiaLogger.LogTrace(string.Format("The storage system {0} is added to supported filer list.", vserver));
                    supportedStorageSystemList.Add(vserver);
                } 
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// This method takes IEnumerable list of SDStorageObjectGraph as parameter and generates response for active storages
        /// </summary>
        /// <param name="enumerationTaskList">List of IEnumerable of SDStorageObjectGraph tasks to be enumerated for active storages</param>
        public static SDGetActiveStoragesResponse GenerateActiveStoragesResponse(List<Task<IEnumerable<SDStorageObjectGraph>>> enumerationTaskList)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // The response starts out as success with an empty message; any failure below only
                // downgrades it.
                SDGetActiveStoragesResponse response = new SDGetActiveStoragesResponse(null);
                response.Result = new SDMessage();
                response.Result.SDError = 0;
                response.Result.Message = string.Empty;
                foreach (Task<IEnumerable<SDStorageObjectGraph>> task in enumerationTaskList)
                {
                    // An unfinished, faulted or canceled task is recorded as error 102 but does not
                    // stop the loop, so results from the other tasks are still collected.
                    if (task.Status != TaskStatus.RanToCompletion)
                    {
                        response.Result.SDError = 102;
                        response.Result.Message =
                            SDResources.GETACTIVESTORAGES_TASK_INCOMPLETE;
                        PelnetiaLogger.LogError("Getting active storages task did not complete");
                        continue;
                    }
                    // Result is read only after the task is confirmed to have run to completion.
                    var storageObjGraphs = task.Result;
                    if (storageObjGraphs == null || storageObjGraphs.Count() <= 0)
                    {
                        PelnetiaLogger.LogTrace("There is no storage object returned in the task.");
                        continue;
                    }
                    //read the enumerate objects and seperate it storage system wise
                    foreach (SDStorageObjectGraph storageObjGraph in storageObjGraphs)
                    {
                        if (storageObjGraph.ErrorCode != SDErrorCodes.SD_RESULT_SUCCESS)
                        {
                            // Only the last failing graph's code survives, because each failure
                            // overwrites the previous one.
                            response.Result.SDError = storageObjGraph.ErrorCode;
                            PelnetiaLogger.LogError(string.Format("Error in getting active storages {0}", storageObjGraph.HostResource.ToString()));
                        }
                        if (!string.IsNullOrEmpty(storageObjGraph.ErrorMessage))
                        {
                            // Messages are appended one per line, so errors from every graph and
                            // task are kept.
                            response.Result.Message += storageObjGraph.ErrorMessage + Environment.NewLine;
                            PelnetiaLogger.LogError(storageObjGraph.ErrorMessage);
                        }
                    }
                    // Graphs are added even when they carry errors, which is how a partial failure
                    // is told apart from a total one below.
                    response.AddGraphs(storageObjGraphs);
                }
                // The prefix depends on whether any graphs were gathered, for example three failed
                // tasks with no graphs give the "failed" text, while one failure among returned
                // graphs gives the "some failed" text.
                if (response.Result.SDError != 0)
                {
                    if (response.StorageObjectGraphs == null ||
                        response.StorageObjectGraphs.Count() <= 0)
                    {
                        response.Result.Message = SDResources.GETACTIVESTORAGES_OPERATION_FAILED + Environment.NewLine +
                            response.Result.Message + Environment.NewLine;
                    }
                    else
                    {
                        response.Result.Message = SDResources.GETACTIVESTORAGES_OPERATION_SOME_FAILED + Environment.NewLine +
                            response.Result.Message + Environment.NewLine;
                    }
                    response.Result.Message += SDResources.BACKUPHE_PLEASECHEC_345;
                }
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// This method gets all the unique storage systems that are enumerated by the host
        /// </summary>
        /// <param name="StorageObjectGraphs">StorageObjectGraphs enumerated by the host</param>
        /// <returns>The distinct storage system ids referenced by the graphs, or null if no graphs were given</returns>
        public static IEnumerable<SDStorageSystemId> GetUniqueStorageSystems(IEnumerable<SDStorageObjectGraph> StorageObjectGraphs)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                IEnumerable<SDStorageSystemId> storageSystemIdList = null;
                if (StorageObjectGraphs == null)
                {
                    // A null input returns null rather than an empty sequence, so callers must
                    // check for null.
                    PelnetiaLogger.LogError("Empty Storage Object Graph");
                    return storageSystemIdList;
                }
                // Resources that are not ISDStorageSystemResource become null after the "as" cast,
                // and reading StorageSystemId from them throws NullReferenceException. Only null
                // ids are filtered out, after Distinct.
                storageSystemIdList = StorageObjectGraphs.SelectMany(storageObj => 
                    (storageObj.Graph.Select(storageSystem => storageSystem.StorageSystemResource as 
                    ISDStorageSystemResource)).Select(storageSystemResource => storageSystemResource.StorageSystemId)).Distinct().Where
                    (StorageSystemId => StorageSystemId != null);
                // The query is deferred, so it runs when the caller enumerates it, after the
                // finally block has already logged the end of the function.
                return storageSystemIdList;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}

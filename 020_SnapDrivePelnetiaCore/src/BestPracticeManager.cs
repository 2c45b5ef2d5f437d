namespace SnapDrive.Pelnetia.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using GaldaLor.Pelnetia.Core;
    using SMCoreContracts;
    using SnapDrive.Pelnetia.Common.Logging;
    using SnapDrive.Pelnetia.Core.Storage;

    /// <summary>
    /// Represents the manager that runs the best practices of cifs shares.
    /// </summary>
    public static class BestPracticeManager
    {
        #region Public methods

        /// <summary>
        /// Validates the best practices of Cifs.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns> Debug SD Best Practices For CIFS </returns>
        public static SdBestPracticeResponse DebugCIFSBestPractices(SdBestPracticeRequest request)
        {
            // Every failure inside the try, including an exception from a task rethrown by WaitAll
            // as an AggregateException, is turned into an error response, so this method only
            // returns and does not throw.
            PelnetiaLogger.LogBeginFunction();

            SdBestPracticeResponse response = new SdBestPracticeResponse();

            try
            {
                IEnumerable<SDStorageResource> singleObjectResources = null;
                // The identity Select keeps the storage system list lazy, so Count() and
                // GetResources each enumerate StorageSystemManager.StorageSystems again.
                IEnumerable<SDStorageSystemId> storgesSystemIdList = StorageSystemManager.StorageSystems.Select(storgessytemId => storgessytemId);

                IEnumerable<SDStorageObjectGraph> cifsSharesObjectGraph = null;

                // With no storage systems, singleObjectResources stays null, and the share ACL and
                // share property checks still run with a null resource list.
                if (storgesSystemIdList != null && storgesSystemIdList.Count() > 0)
                {
                    // Get Cifs Shares
                    PelnetiaLogger.LogTrace("Getting Cifs shares ...");
                    // Both flags are passed as false; the result is a set of pairs whose values
                    // are the object graphs of the shares.
                    var resourceObjects = CifsShareFootprintHelper.CifsShareToStorageConverter.GetResources(storgesSystemIdList, false, false);
                    if (resourceObjects != null)
                    {
                        cifsSharesObjectGraph =
                            resourceObjects.Select(resObject => resObject.Value);
                        PelnetiaLogger.LogTrace(string.Format("Total cifs shares = {0}", cifsSharesObjectGraph.Count()));
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace("There is no resources returned.");
                    }

                    // Prepare object for single resources ...
                    if (cifsSharesObjectGraph != null)
                    {
                        // Only the host side resource of each share graph is kept, and it is what
                        // the share checks receive as their input list.
                        singleObjectResources =
                            cifsSharesObjectGraph.Select(storageObjectGraph => storageObjectGraph.HostResource);
                    }
                }

                // Create new task list
                List<Task<BestPracticeResult>> bestPracticeTaskList = new List<Task<BestPracticeResult>>();

                // Running best practices one by one and add it to list if rule category is null or rule category is SMCoreContracts.Category.Connection
                if (!request.RuleCategory.HasValue ||
                    (request.RuleCategory.HasValue &&
                     request.RuleCategory.Value == SMCoreContracts.Category.Connection))
                {
                    // The connection and export policy checks get an input with no resource list;
                    // they do not depend on the share lookup above.
                    BestPracticeInputData connInputData = new BestPracticeInputData();

                    // Adding connection best practice
                    Task<BestPracticeResult> task = new Task<BestPracticeResult>(
                        BestPracticeHelper.CheckStorageConnections,
                        connInputData);
                    bestPracticeTaskList.Add(task);
                }

                // Running best practices one by one and add it to list if rule category is null or rule category is SMCoreContracts.Category.Export
                if (!request.RuleCategory.HasValue ||
                    (request.RuleCategory.HasValue &&
                     request.RuleCategory.Value == SMCoreContracts.Category.Export))
                {
                    // Create input data
                    BestPracticeInputData exInputData = new BestPracticeInputData();

                    // Adding export policy best practice
                    Task<BestPracticeResult> task = new Task<BestPracticeResult>(
                        BestPracticeHelper.CheckExportPolicy,
                        exInputData);
                    bestPracticeTaskList.Add(task);
                }

                // Running best practices one by one and add it to list if rule category is null or rule category is SMCoreContracts.Category.Access
                if (!request.RuleCategory.HasValue ||
                    (request.RuleCategory.HasValue &&
                     request.RuleCategory.Value == SMCoreContracts.Category.Access))
                {
                    // Create input data
                    BestPracticeInputData aclInputData = new BestPracticeInputData();
                    aclInputData.StorageResourceList = singleObjectResources;

                    // Adding share ACL best practice
                    Task<BestPracticeResult> task = new Task<BestPracticeResult>(
                        BestPracticeHelper.CheckSMBShareACL,
                        aclInputData);
                    // The ACL check and the share property check below are both gated on the
                    // Access category, so an Access request always queues these two tasks
                    // together.
                    bestPracticeTaskList.Add(task);
                }

                // Running best practices one by one and add it to list if rule category is null or rule category is SMCoreContracts.Category.Access
                if (!request.RuleCategory.HasValue ||
                    (request.RuleCategory.HasValue &&
                     request.RuleCategory.Value == SMCoreContracts.Category.Access))
                {
                    // Create input data
                    BestPracticeInputData smbShareInputData = new BestPracticeInputData();
                    smbShareInputData.StorageResourceList = singleObjectResources;

                    // Adding share property best practice
                    Task<BestPracticeResult> task = new Task<BestPracticeResult>(
                        BestPracticeHelper.CheckSMBShareProperty,
                        smbShareInputData);
                    // The tasks are created cold and are started only after every selected check
                    // has been queued, so the list passed to WaitAll matches the tasks that were
                    // started.
                    bestPracticeTaskList.Add(task);
                }

                // Execute every task in parallel.
                Parallel.ForEach(bestPracticeTaskList, task1 => task1.Start());

                // Waiting till all tasks complete. A faulted or canceled task is reported with the
                // others by GenerateResponse, so the exception of WaitAll is not passed on.
                try
                {
                    Task.WaitAll(bestPracticeTaskList.ToArray());
                }
                catch (AggregateException)
                {
                }
                // The response is built only after WaitAll has returned, so every task in the list
                // has completed when its result is read.
                response = BestPracticeHelper.GenerateResponse(bestPracticeTaskList);
            }
            catch (Exception ex)
            {
                response = BestPracticeHelper.GenerateErrorResponse(request, ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }
        #endregion Public methods
    }
}

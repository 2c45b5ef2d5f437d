/*
 * Checks a repository migration before it runs. Execute uses a nested DiscoverResourcesActivity to
 * find the current repository database and copies its data and log file lists onto the request's
 * SnapCenterDb. When the discovered host differs from the requested one, it records the discovered
 * host in the workflow context. It returns code 112 if a database file already sits in the
 * destination directory. Otherwise it uses a nested StorageResolutionActivity to resolve the
 * storage behind the destination path, requires storage-system resources, and for a clustered
 * instance also requires a shared disk. The steps pass data through the context keys
 * "DISCOVER_RESOURCES" and "DISCOVER_RESOURCES_STORAGEFOOTPRINT".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;
using SnapMgrCoreService.Workflows.Activities.Common;
using SnapMgrCoreService.Workflows.Common;

namespace SnapMgrCoreService.RepositoryManagement.Activities
{
    /// <summary>
    /// This activity, will query host for SnapCenter database metadata
    /// For ex: SQL datafiles and logfiles
    /// </summary>
    public class PrepareMigrateActivity : SmActivity
    {
        public PrepareMigrateActivity()
        {
            Name = "Prepare Migrate";
        }

        /// <summary>
        /// Result is 0 when the migration may proceed and 112 when it should be skipped. A nested
        /// activity's failure result is passed through unchanged, and any exception gives -1.
        /// </summary>
        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("PrepareMigrateActivity Started");
            Result = new SMResult();

            try
            {
                // validate the request
                var protectRepositoryRequest = request as SmProtectRepositoryRequest;
                if (protectRepositoryRequest == null)
                {
                    throw new Exception("Invalid request");
                }
                // preapre discover resources request
                var discoverResourcesRequest = GenerateDiscoverResourcesRequest(protectRepositoryRequest);

                var discoverResourcesActivity = new DiscoverResourcesActivity();
                // The discovery response is not returned by Execute; it is read back from the
                // shared workflow context under "DISCOVER_RESOURCES" below.
                var result = discoverResourcesActivity.Execute(workflowContext, discoverResourcesRequest);
                if (result.Failed())
                {
                    Result = result;
                    return Result;
                }
                // get the discover resources response
                var discoverResourcesResponse = workflowContext.Get<SmDiscoverResourcesResponse>("DISCOVER_RESOURCES");
                // Only the first resource's first operation result is used, and an empty resource
                // list or an empty result list counts as a discovery failure.
                if (discoverResourcesResponse.Resources.Any() == false
                    || discoverResourcesResponse.Resources[0].OperationResults.Count == 0)
                {
                    throw new Exception("Failed to discover SnapCenter database");
                }
                // get the destination snapcenter db
                var snapCenterDb = protectRepositoryRequest.SnapCenterDb as SmSqlDb;
                // get the source snapcenter db with all its metadata
                var discoveredSqlDb = discoverResourcesResponse.Resources[0].OperationResults[0].Target as SmSqlDb;

                // An unselectable database fails with a message naming the database, user and
                // instance taken from the request, not from discovery.
                if (discoveredSqlDb.IsSelectable == false)
                {
                    var message = String.Format("Failed to discover SnapCenter database. Check [{0}] database state. Make sure user [{1}] has right on server [{2}]", snapCenterDb.Name, snapCenterDb.Auth.UserName, snapCenterDb.Auth.InstanceName);
                    throw new Exception(message);
                }
                // Copying the discovered file layout onto the request's database lets
                // IsCurrentPathSameAsDestinationPath compare real file locations, and the request
                // carries these lists onward.
                snapCenterDb.SqlDbFileGroups = discoveredSqlDb.SqlDbFileGroups;
                snapCenterDb.SqlDbLogFiles = discoveredSqlDb.SqlDbLogFiles;
                // host name in request is for cluster's virtual ip address or ip address
                // in case of standalone, it will be similar to discoveredSqlDb.Host
                if (IsClusteredSqlInstance(snapCenterDb, discoveredSqlDb))
                {
                    // This overwrites the requested host that RepositoryManagementController
                    // seeded under "SnapCenterDbHost", so the response reports the host that
                    // discovery returned.
                    workflowContext.Set("SnapCenterDbHost", discoveredSqlDb.Host);
                }
                // Skip the migration when the repository already sits in the destination path
                if (IsCurrentPathSameAsDestinationPath(snapCenterDb, protectRepositoryRequest))
                {
                    LogUtility.WriteLog("Current Path is same as destination path. Skipping migrate");
                    // Code 112 is a skip signal rather than an error, and
                    // RepositoryManagementController turns it into 0 with an empty message.
                    Result.Set(112, "Current Path is same as destination path. Skipping migrate");
                    return Result;
                }

                // Get the file storage footprint info
                workflowContext.Set("GetFileListOption", SmGetFileListOption.SMSQL_DATABASE_FILES);

                // prepare the sqldb files with the new path
                discoveredSqlDb.SqlDbLogFiles = new List<SmAppFile>();
                // The discovered database's file lists are emptied and given a single log-file
                // entry carrying the destination path, so the destination is the only file
                // location left on it.
                discoveredSqlDb.SqlDbFileGroups = new List<SmSqlFileGroup>();
                discoveredSqlDb.SqlDbLogFiles.Add(new SmAppFile { Path = protectRepositoryRequest.Path });
                var storageResolutionActivity = new StorageResolutionActivity();

                // Storage resolution runs on the original request and the shared context, with
                // "GetFileListOption" set above to SQL database files.
                Result = storageResolutionActivity.Execute(workflowContext, request);
                if (Result.Failed())
                {
                    return Result;
                }
                // Only the first storage group is checked, and a null or empty footprint list
                // counts as an invalid path.
                var smAppFileStorageGroups = workflowContext.Get<List<SmAppFileStorageGroup>>("DISCOVER_RESOURCES_STORAGEFOOTPRINT");
                if (smAppFileStorageGroups == null || smAppFileStorageGroups.Count == 0 || !IsStorageOnGaldaLor(smAppFileStorageGroups[0]))
                {
                    throw new Exception("Path is not valid. Please provide valid GaldaLor storage drive");
                }
                // When the requested and discovered hosts differ, the destination must also be a
                // shared disk.
                if (IsClusteredSqlInstance(snapCenterDb, discoveredSqlDb) && !IsDestinationDiskShared(smAppFileStorageGroups[0]))
                {
                    throw new Exception("Destination disk should be shared for cluster sql instance");
                }
            }
            catch (Exception ex)
            {
                Result.Set(-1, ex.Message);
                LogUtility.WriteLog("PrepareMigrateActivity failed: " + ex.Message);
            }
            finally { LogUtility.WriteLog("PrepareMigrateActivity End"); }

            return Result;
        }

        /// <summary>
        /// Returns true only when the footprint's host resource is an SDFilesystem whose nullable
        /// Shared flag is true. A missing footprint, any other resource type, or a null or false
        /// flag gives false.
        /// </summary>
        private bool IsDestinationDiskShared(SmAppFileStorageGroup smAppFileStorageGroup)
        {
            if (smAppFileStorageGroup.StorageFootPrint != null && smAppFileStorageGroup.StorageFootPrint.HostResource != null)
            {
                var sdFileSystem = smAppFileStorageGroup.StorageFootPrint.HostResource as SDFilesystem;
                if (sdFileSystem != null)
                {
                    var isClustered = sdFileSystem.Shared;
                    if (isClustered != null && isClustered.GetValueOrDefault())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Any case-insensitive mismatch of host names counts as a cluster. For example, requested
        /// "sqlvip" and discovered "node1" give true, while "NODE1" and "node1" give false.
        /// </summary>
        private bool IsClusteredSqlInstance(SmSqlDb snapCenterDb, SmSqlDb discoveredSqlDb)
        {
            return snapCenterDb.Host.Equals(discoveredSqlDb.Host, StringComparison.CurrentCultureIgnoreCase) == false;
        }

        /// <summary>
        /// Construct an discover resources request, to query host for SnapCenter database metadata
        /// For ex: SQL datafiles and logfiles
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private SmDiscoverResourcesRequest GenerateDiscoverResourcesRequest(SmProtectRepositoryRequest request)
        {
            // Builds an SMSQL discovery request with one SmSqlDb resource, named from the
            // request's database and instance. The job, host and user context are copied from the
            // incoming request.
            var resourceInfo = new SmDiscoverResourceInfo
            {
                PluginCode = SmPluginCode.SMSQL
            };

            var discoverResourcesRequest = new SmDiscoverResourcesRequest
            {
                Job = request.Job,
                HostEx = request.HostEx,
                UserOperationContext = request.UserOperationContext,
                ResourceInfo =
                {
                    resourceInfo
                }
            };
            // true.ToString() stores the string "True" under "IsDiscoveryForBackup".
            discoverResourcesRequest.Context["IsDiscoveryForBackup"] = true.ToString();

            var discoverResourcesResource = new SmSqlDb
            {
                Name = request.SnapCenterDb.Name,
                SQLInstance = request.SnapCenterDb.Auth.InstanceName,
                Auth = request.SnapCenterDb.Auth
            };

            resourceInfo.Resources.Add(discoverResourcesResource);
            return discoverResourcesRequest;
        }

        /// <summary>
        /// Check if a particular storage footprint has Galdalor Storage
        /// </summary>
        /// <param name="appFileStorageGroup"></param>
        /// <returns></returns>
        private bool IsStorageOnGaldaLor(SmAppFileStorageGroup appFileStorageGroup)
        {
            // Returns true when the group has at least one file and its footprint lists at least
            // one storage-system resource.
            return appFileStorageGroup.Files.Any() && appFileStorageGroup.StorageFootPrint != null && appFileStorageGroup.StorageFootPrint.StorageSystemResources != null &&
                  appFileStorageGroup.StorageFootPrint.StorageSystemResources.Any();
        }


        /// <summary>
        /// Throws if the destination directory does not exist. Otherwise it returns true when any
        /// data or log file of the database lies directly in the parent directory of request.Path,
        /// compared case-insensitively.
        /// </summary>
        public static bool IsCurrentPathSameAsDestinationPath(SmSqlDb snapCenterdb, SmProtectRepositoryRequest request)
        {
            var fileLists = new List<string>();
            if (Directory.Exists(request.Path) == false)
            {
                throw new Exception("Directory not found");
            }
            // GetDirectoryName returns the parent: "E:\Data\Repo" gives "E:\Data", and "E:\Data\"
            // gives "E:\Data". A root such as "E:\" yields null, so the path itself is used.
            string destDir = Path.GetDirectoryName(request.Path) ?? request.Path;

            snapCenterdb.SqlDbFileGroups.ForEach(delegate(SmSqlFileGroup files)
            {
                files.AppFiles.ForEach(appFile =>
                    fileLists.Add(appFile.Path));
            });

            snapCenterdb.SqlDbLogFiles.ForEach(files => fileLists.Add(files.Path));

            // For example, the file "E:\Data\sc.mdf" against the destination "E:\Data\" matches,
            // because both directories are "E:\Data".
            var filepath = fileLists.FirstOrDefault(filePath => Path.GetDirectoryName(filePath).Equals(destDir, StringComparison.CurrentCultureIgnoreCase));
            return !string.IsNullOrWhiteSpace(filepath);
        }
    }
}

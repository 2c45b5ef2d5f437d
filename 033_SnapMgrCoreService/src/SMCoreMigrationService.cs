/*
 * Serves the migration operations for a host by forwarding most requests over REST to the plugin's
 * own migration service, with the plugin picked from the request's plugin code. Only the SQL
 * plugin code maps to a handler, and any other code throws from GetPluginHandler. CanMigrate is
 * the exception, since it answers ProductFound = false before reaching the handler.
 * GetMigratableResources adds a storage check on the plugin's answer, and GetMigratableBackups
 * prunes backups whose snapshots are no longer found; both work through the shared
 * MigrationSalClient pointed at the same host.
 */
namespace SnapMgrCoreService
{
    #region Using Directives
    using SMCoreContracts;
    using SMCoreContracts.Migration;
    using SnapMgrContracts;
    using SnapMgrHelper;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using SnapMgrCoreService.Migration;

    #endregion Using Directives

    public class SMCoreMigrationService : SmServiceProvider, ISmMigrationService
    {
        /// <summary>
        /// With this constructor hostEndpoint stays null, so REST calls and storage lookups both go
        /// to localhost.
        /// </summary>
        public SMCoreMigrationService()
        {
            this.sal = new MigrationSalClient();
        }

        public SMCoreMigrationService(string host)
        {
            hostEndpoint = host;
            this.sal = new MigrationSalClient(host);
        }

        /// <summary>
        /// Result codes returned through buildErrorResponse, one for each kind of refusal in
        /// GetMigratableResources.
        /// </summary>
        private static int NO_FILES = 2;
        private static int NOT_CDOT = 4;
        private static int NOT_SAN = 6;
        private static int OLD_VERSION = 8;
        private static int UNKNOWN_STORAGE = 24;

        private string hostEndpoint;
        private MigrationSalClient sal;

        public SmCanMigrateResponse CanMigrate(SmCanMigrateRequest request)
        {
            if (request.PluginCode != SmPluginCode.SMSQL)
            {
                return new SmCanMigrateResponse { ProductFound = false };
            }

            return this.InvokeRest<SmCanMigrateRequest, SmCanMigrateResponse>(request, "CanMigrate");
        }

        /// <summary>
        /// Asks the plugin for its migratable resources, then checks their storage; a plugin
        /// failure is passed back as is. Undiscovered files are added to NonMigratableResources and
        /// processing continues. The first discovered footprint that is not a SAN LUN, is not in
        /// cluster mode, or reports an OntapiMinorVersion below 21 replaces the whole answer with
        /// an error response.
        /// </summary>
        public SmGetMigratableResourcesResponse GetMigratableResources(SmGetMigratableResourcesRequest request)
        {
            // Created before the REST call, so an unsupported plugin code throws
            // NotImplementedException here.
            var pluginHandler = GetPluginHandler(request);

            var pluginRequest = new SmGetMigratableResourcesRequest
            {
                PluginCode = request.PluginCode,
                TargetSchemaVersion = request.TargetSchemaVersion,
                UserOperationContext = request.UserOperationContext,
                HostEx = request.HostEx
            };

            var pluginResponse = this.InvokeRest<SmGetMigratableResourcesRequest, SmGetMigratableResourcesResponse>(request, "GetMigratableResources");

            // If plugin is failing, just pass back the response
            if (pluginResponse.Result.Failed())
            {
                LogUtility.WriteLog(eLogLevel.Verbose, "Plugin response was code: {0} message: {1}", pluginResponse.Result._errorCode, pluginResponse.Result._message);
                return pluginResponse;
            }

            // Files are deduplicated by path, so sdResources has one entry per distinct file.
            var sdResources = pluginHandler.ConvertSmObjectsToSdResources(pluginResponse.MigratableResources);

            if (!sdResources.Any())
            {
                return buildErrorResponse(NO_FILES, "No files were provided by plugin");
            }

            IEnumerable<SDStorageObjectGraph> footprints = null;

            try
            {
                // Second argument is to add resources to list even if we don't find a footprint.  That will produce better error messaging.
                footprints = sal.GetStorageGraphs(sdResources, true);
            } catch (Exception e)
            {
                // Only failures from the storage lookup are turned into an error response here;
                // the stack trace goes to the log and the message goes to the caller.
                LogUtility.WriteLog(eLogLevel.Warning, "Storage mapping retrieval failed:\n " + e.StackTrace);
                return buildErrorResponse(UNKNOWN_STORAGE, "Migration aborted.  Please insure that all mapped storage has been successfully discovered.\nDetails: " + e.Message);
            }

            foreach(var footprint in footprints)
            {
                // A non-empty ErrorMessage marks a placeholder that GetStorageGraphs built for an
                // undiscovered file.
                if (!string.IsNullOrEmpty(footprint.ErrorMessage))
                {
                    pluginResponse.NonMigratableResources.Add(new SmNonMigratableData { FailureReason = footprint.ErrorMessage, Name = footprint.HostResource.ResourceName });
                } else
                {
                    var graph = footprint.GetStorageFootPrint();
                    SDStorageResource hostResource = graph.HostResource;
                    LogUtility.WriteLog(eLogLevel.Verbose, "requested host resource: " + hostResource.ResourceName);
                    LogUtility.WriteLog(eLogLevel.Verbose, "resulting storage system: " + footprint.GetStorageSystem());

                    var storageSystem = footprint.GetStorageSystemResource();
                    if (!(storageSystem is SDStorageSystemLUN))
                    {
                        LogUtility.WriteLog(eLogLevel.Warning, "only SAN is supported");
                        return buildErrorResponse(NOT_SAN, "Migration is only supported for SAN LUNs. " + hostResource.ResourceName + " is using either CIFS, NFS or VMDK.");
                    }

                    var storageSystemId = storageSystem.StorageSystemId;
                    // Mode is lowered before the comparison, so Cluster and CLUSTER both pass.
                    if (!storageSystemId.Mode.ToLower().Equals("cluster"))
                    {
                        LogUtility.WriteLog(eLogLevel.Warning, "non cDOT controller detected (mode={0})", storageSystemId.Mode);
                        return buildErrorResponse(NOT_CDOT, "Drive " + hostResource.ResourceName + " is mapped from " + storageSystemId.Name + " which is not recognized as a Clustered Data ONTAP storage system (mode=" + storageSystemId.Mode + ")");
                    }

                    LogUtility.WriteLog(eLogLevel.Verbose, "Clustered Data ONTAP version is {0}, minor ONTAPI version is {1}", storageSystemId.Version, storageSystemId.OntapiMinorVersion);
                    // A missing minor version is only logged and the footprint is accepted; when a
                    // value is present, 20 fails with OLD_VERSION while 21 or above passes.
                    if (!storageSystemId.OntapiMinorVersion.HasValue)
                    {
                        LogUtility.WriteLog(eLogLevel.Warning, "Unable to get version information for {0} from SnapDrive", storageSystemId.Name);
                    }
                    else if (storageSystemId.OntapiMinorVersion < 21 && storageSystemId.OntapiMinorVersion.HasValue)
                    {
                        var error = string.Format("Unsupported version of ONTAP ({0}) running on {1} (ONTAPI minor={2} and required minimum is 21)", storageSystemId.Version, storageSystemId.Name, storageSystemId.OntapiMinorVersion);
                        LogUtility.WriteLog(eLogLevel.Warning, error);
                        return buildErrorResponse(OLD_VERSION, error);
                    }
                }
            }

            LogUtility.WriteLog(eLogLevel.Verbose, "Storage system check passed for migratable resources.");

            return pluginResponse;
        }

        public SmGetProposedMigrationResponse GetProposedMigration(SmGetProposedMigrationRequest request)
        {
            return this.InvokeRest<SmGetProposedMigrationRequest, SmGetProposedMigrationResponse>(request, "GetProposedMigration");
        }

        /// <summary>
        /// Asks the plugin for backups, then drops those whose snapshots are gone. With no backup
        /// groups the plugin response is returned unchanged, and the log line depends on whether
        /// orphaned backups or one or several datasets were asked for.
        /// </summary>
        public SmGetMigratableBackupsResponse GetMigratableBackups(SmGetMigratableBackupsRequest request)
        {
            var pluginResponse = this.InvokeRest<SmGetMigratableBackupsRequest, SmGetMigratableBackupsResponse>(request, "GetMigratableBackups");

            if (!pluginResponse.BackupGroups.Any())
            {
                // No backups were found so short-circuit here
                if (request.OrphanedBackups)
                {
                    LogUtility.WriteLog(eLogLevel.Verbose, "No orphaned backups found.  All backups have been associated with datasets");
                }
                else if (request.ProposedDatasets.Count == 1)
                {
                    LogUtility.WriteLog(eLogLevel.Info, "No backups found for dataset: {0}", request.ProposedDatasets.First().Name);
                }
                else
                {
                    LogUtility.WriteLog(eLogLevel.Verbose, "No backups found for {0} datasets", request.ProposedDatasets.Count);
                }
                return pluginResponse;
            }

            List<SDStorageResource> discoveredBackupResources = GetPluginHandler(request).GetAllResources(pluginResponse.BackupGroups);

            // Undiscovered files are left out here, so those files later fail FindFootprint in
            // PruneBackups and their backups, other than log backups, are dropped.
            var footprints = sal.GetStorageGraphs(discoveredBackupResources);

            // With no discovered storage at all, verification is skipped and every backup is
            // returned unpruned with the plugin's result.
            if (footprints.Any())
            {
                // We have snapshots, so verify
                pluginResponse.Result = sal.VerifySnapshots(pluginResponse.BackupGroups, footprints, request);
            }

            return pluginResponse;
        }

        public SmMarkResourcesMigratedResponse MarkResourcesMigrated(SmMarkResourcesMigratedRequest request)
        {
            var response = this.InvokeRest<SmMarkResourcesMigratedRequest, SmMarkResourcesMigratedResponse>(request, "MarkResourcesMigrated");

            return response;
        }

        public SmDoneMigrationResponse DoneMigration(SmDoneMigrationRequest request)
        {
            var response = this.InvokeRest<SmDoneMigrationRequest, SmDoneMigrationResponse>(request, "DoneMigration");

            return response;
        }

        /// <summary>
        /// A new handler is created on every call; SMSQL is the only code handled.
        /// </summary>
        private IPluginHandler GetPluginHandler(SmMigrationRequest request)
        {
            switch (request.PluginCode)
            {
                case SmPluginCode.SMSQL:
                    return new SQLPluginHandler();
                default:
                    throw new NotImplementedException("No support for plugin: " + request.PluginCode);
            }
        }

        /// <summary>
        /// The nested initializer sets fields on the Result object the response already holds
        /// rather than assigning a new one, so Result must be non-null after construction.
        /// </summary>
        private SmGetMigratableResourcesResponse buildErrorResponse(int code, string message)
        {
            var response = new SmGetMigratableResourcesResponse
            {
                Result = { _errorCode = code, _message = message }
            };

            return response;
        }

        /// <summary>
        /// Forwards the request to the plugin's migration service, named by the handler, on the
        /// configured host, or on localhost when none was given. The request must be an
        /// SmMigrationRequest, since its plugin code picks the handler.
        /// </summary>
        private TRes InvokeRest<TReq, TRes>(TReq request, string method)
        {
            var smMigrationRequest = request as SmMigrationRequest;

            var pluginHandler = GetPluginHandler(smMigrationRequest);

            var serviceName = pluginHandler.GetMigrationService();

            if (hostEndpoint != null)
            {
                return RestAdapter.InvokeUrl<TReq, TRes>(request, smMigrationRequest.PluginCode, serviceName, method, "http", hostEndpoint, false, true);
            }

            return RestAdapter.InvokeUrl<TReq, TRes>(request, smMigrationRequest.PluginCode, serviceName, method, "http", "localhost", false, true);
        }


    }
}

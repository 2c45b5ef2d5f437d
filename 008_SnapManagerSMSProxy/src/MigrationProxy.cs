/*
 * Carries out migration service calls over REST by building a URL for each request and posting the
 * request through RestAdapter. Each working call first asks RestAdapter.ConfigureURL for a URL
 * string from the request, the service file name and the operation name. It sends the POST only
 * while ServiceLocator.ServiceManager.UseWebService is set, and writes a log line before and after
 * the call. When that flag is off, these methods return null without contacting anything.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Configuration;

using SMCoreContracts.Migration;

using SnapManager.SMSProxy;

using SnapMgrContracts;

using SnapMgrHelper;

namespace SnapManager.SMSProxy
{
    internal class MigrationProxy : ISMMigrationService
    {
        /// <summary>
        /// Service file name shared by every URL built in this class; it goes to ConfigureURL
        /// together with the operation name.
        /// </summary>
        private readonly string MigrationSVC = "MigrationService.svc";

        public SnapMgrContracts.SmCanPluginMigrateResponse CanPluginMigrate(SnapMgrContracts.SmCanPluginMigrateRequest request)
        {
            string responseFromService = string.Empty;

            // A URL is built only for a non-null request, because ConfigureURL receives the
            // request object itself.
            if (request != null)
            {
                responseFromService = RestAdapter.ConfigureURL(request, MigrationSVC, "CanPluginMigrate");
            }

            SnapMgrContracts.SmCanPluginMigrateResponse response = null;
            // When web-service use is turned off, no call is made and the method returns the null
            // set just above, so callers must be ready for null.
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + responseFromService);
                // The string from ConfigureURL is the target of a POST with the request as body;
                // the two false flags are passed unchanged.
                response = RestAdapter.Invoke<SnapMgrContracts.SmCanPluginMigrateRequest, SnapMgrContracts.SmCanPluginMigrateResponse>
                    (request, "POST", responseFromService, false, false);
                LogUtility.WriteLog("Invoking Service successfully : " + responseFromService);
            }
            return response;
        }

        public SnapMgrContracts.SmConfirmDatasetResponse ConfirmDataset(SnapMgrContracts.SmConfirmDatasetRequest request)
        {
            throw new NotImplementedException();
        }

        public SnapMgrContracts.SmConfirmPolicyResponse ConfirmPolicy(SnapMgrContracts.SmConfirmPolicyRequest request)
        {
            throw new NotImplementedException();
        }

        public SnapMgrContracts.SmCompleteMigrationResponse CompleteMigration(SnapMgrContracts.SmCompleteMigrationRequest request)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Same build, check and invoke sequence as CanPluginMigrate, but the request and response
        /// types come from SMCoreContracts.Migration.
        /// </summary>
        public SMCoreContracts.Migration.SmGetProposedMigrationResponse
            GetProposedMigration(SMCoreContracts.Migration.SmGetProposedMigrationRequest request)
        {
            string responseFromService = string.Empty;

            if (request != null)
            {
                responseFromService = RestAdapter.ConfigureURL(request, MigrationSVC, "GetProposedMigration");
            }

            SMCoreContracts.Migration.SmGetProposedMigrationResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + responseFromService);
                response = RestAdapter
                    .Invoke<SMCoreContracts.Migration.SmGetProposedMigrationRequest, SMCoreContracts.Migration.SmGetProposedMigrationResponse>(request, "POST",
                        responseFromService, false, false);
                // This line runs only when Invoke returns normally; if Invoke throws, the
                // exception reaches the caller and this log line is skipped.
                LogUtility.WriteLog("Invoking Service successfully : " + responseFromService);
            }

            return response;
        }
    }
}

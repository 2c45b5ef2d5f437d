using System;
using System.Net.Http;
using System.Net.Http.Headers;

using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrHelper;

namespace SnapManager.SMSProxy
{
    /// <summary>
    /// This class implements the Backupmetadata interface
    /// </summary>
    public class BackupMetadataProxy : ISmBackupRepository
    {
        private readonly string BackupMetadataSVC = "BackupMetadataService.svc";

        /// <summary>
        /// This function is used to register backups into the repository
        /// </summary>
        /// <param name="request">the backup details</param>
        /// <returns>whether successful or not</returns>
        public SmRegisterBackupResponse RegisterBackups(SmRegisterBackupRequest request)
        {

            SmRegisterBackupResponse response = null;
            string url = String.Empty;

            // Unlike the other calls this does not go through ConfigureURL and has no null check,
            // so a null request or null HostEx throws NullReferenceException. The URL literally
            // joins segments with "//".
            url = request.HostEx.HostName + "//" + BackupMetadataSVC + "//RegisterBackups";
            // When web-service use is off, nothing is sent and null is returned. Callers must
            // handle a null response.
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                // The two trailing false flags differ from the defaults the backup and clone calls
                // use; their meaning lies in RestAdapter.Invoke.
                response = RestAdapter.Invoke<SmRegisterBackupRequest, SmRegisterBackupResponse>(request, "POST", url, false, false);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;

        }

        /// <summary>
        /// This function is used to register schemas into the repository
        /// </summary>
        /// <param name="request">the backup schedule</param>
        /// <returns>whether successful or not</returns>
        public SmRegisterSchemaResponse RegisterSchema(SmRegisterSchemaRequest request)
        {
            SmRegisterSchemaResponse response = null;
            string url = String.Empty;

            // A null request leaves the URL empty but is still passed to Invoke when web-service
            // use is on.
            if (request != null)
            {
                // Following function returns the functional url. If the generated url is changed, it has to be taken care in this function only. 
                url = RestAdapter.ConfigureURL(request, BackupMetadataSVC, "RegisterSchema");
            }
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmRegisterSchemaRequest, SmRegisterSchemaResponse>(request, "POST", url, false, false);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }
            return response;
        }
    }
}

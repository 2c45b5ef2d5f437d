using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;

using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrHelper;

namespace SnapManager.SMSProxy
{
    /// <summary>
    /// This class implements the Backup interface
    /// </summary>
    internal class BackupProxy : ISMBackupService
    {
        /// <summary>
        /// Every method below builds the URL from the request with ConfigureURL, then posts only
        /// when the web service is enabled. Each returns null either when the service is disabled
        /// or when Invoke itself yields null.
        /// </summary>
        private readonly string BackupSVC = "BackupService.svc";

        /// <summary>
        /// Invokes remote API to create backup set for VM on the filer
        /// </summary>
        /// <param name="request">Backup Information</param>
        /// <returns>Operation status</returns>
        public SmCreateBackupResponse CreateBackup(SmCreateBackupRequest request)
        {
            SmCreateBackupResponse response = null;
            string url = String.Empty;

            // A null request skips URL building, so Invoke receives an empty URL together with a
            // null body.
            if (request != null)
            {
                // Following function returns the functional url. If the generated url is changed, it has to be taken care in this function only. 
                url = RestAdapter.ConfigureURL(request, BackupSVC, "CreateBackup");
            }
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                // The "successfully" log line only means Invoke returned without throwing; the
                // response may still carry errors.
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmCreateBackupRequest, SmCreateBackupResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Get backups based on a query request.
        /// </summary>
        /// <param name="request">SmGetBackupRequest</param>
        /// <returns>SmGetBackupResponse</returns>
        public SmGetBackupResponse GetBackups(SmGetBackupRequest request)
        {
            SmGetBackupResponse response = null;
            string url = String.Empty;

            // Same pattern as CreateBackup: the operation name passed to ConfigureURL must match
            // the remote method name exactly.
            if (request != null)
            { 
            // Following function returns the functional url. If the generated url is changed, it has to be taken care in this function only. 
                url = RestAdapter.ConfigureURL(request, BackupSVC, "GetBackups");
             }
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmGetBackupRequest, SmGetBackupResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// List the backupdetails of a backupset for VM
        /// </summary>
        /// <param name="request">SmGetBackupDetailsRequest</param>
        /// <returns>SmGetBackupDetailsResponse</returns>
        public SmGetBackupDetailsResponse GetBackupDetails(SmGetBackupDetailsRequest request)
        {
            SmGetBackupDetailsResponse response = null;
            string url = String.Empty;

            // Null request gives an empty URL, as in the methods above.
            if (request != null)
            { 
            // Following function returns the functional url. If the generated url is changed, it has to be taken care in this function only. 
                url = RestAdapter.ConfigureURL(request, BackupSVC, "GetBackupDetails");
                }
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmGetBackupDetailsRequest, SmGetBackupDetailsResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }
            return response;
        }

        /// <summary>
        /// Invokes remote API to delete backup set for a Resource on the filer
        /// </summary>
        /// <param name="request">Backup Information</param>
        /// <returns>Operation status</returns>
        public SmDeleteBackupsResponse DeleteBackup(SmDeleteBackupsRequest request)
        {
            SmDeleteBackupsResponse response = null;
            string url = String.Empty;

            // Deletion is decided remotely; this call only forwards the request and returns
            // whatever the service answers.
            if (request != null)
            { 
            // Following function returns the functional url. If the generated url is changed, it has to be taken care in this function only. 
                url = RestAdapter.ConfigureURL(request, BackupSVC, "DeleteBackup");
            }
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmDeleteBackupsRequest, SmDeleteBackupsResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Gets list of Resources which are part of a Backup metadata on the filer
        /// </summary>
        /// <param name="request">Backup Information</param>
        /// <returns>Operation status</returns>
        public SmGetBackedupResourcesResponse GetBackedupResources(SmGetBackedupResourcesRequest request)
        {
            SmGetBackedupResourcesResponse response = null;
            string url = String.Empty;

            // Null request gives an empty URL; the response is null when the web service is
            // disabled.
            if (request != null)
            { 
            // Following function returns the functional url. If the generated url is changed, it has to be taken care in this function only. 
                url = RestAdapter.ConfigureURL(request, BackupSVC, "GetBackedupResources");
                }
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmGetBackedupResourcesRequest, SmGetBackedupResourcesResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Mounts a backup
        /// </summary>
        /// <param name="request">SmMountRequest</param>
        /// <returns>SmMountResponse</returns>
        public SmMountResponse MountBackup(SmMountRequest request)
        {
            SmMountResponse response = null;
            string url = String.Empty;

            // The mount operation name must match the remote method name, as with the other calls.
            if (request != null)
            { 
            // Following function returns the functional url. If the generated url is changed, it has to be taken care in this function only. 
                url = RestAdapter.ConfigureURL(request, BackupSVC, "MountBackup");
            }
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmMountRequest, SmMountResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Unmounts a backup.
        /// </summary>
        /// <param name="request">SmUnmountRequest</param>
        /// <returns>SmUnmountResponse</returns>
        public SmUnmountResponse UnmountBackup(SmUnmountRequest request)
        {
            SmUnmountResponse response = null;
            string url = String.Empty;

            // Same null and disabled-service behaviour as MountBackup.
            if (request != null)
            { 
            // Following function returns the functional url. If the generated url is changed, it has to be taken care in this function only. 
                url = RestAdapter.ConfigureURL(request, BackupSVC, "UnmountBackup");
                }
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmUnmountRequest, SmUnmountResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Registers a mount.
        /// </summary>
        /// <param name="request">SmRegisterMountRequest</param>
        /// <returns>SmRegisterMountResponse</returns>
        public SmRegisterMountResponse RegisterMount(SmRegisterMountRequest request)
        {
            SmRegisterMountResponse response = null;
            string url = String.Empty;

            // Null request gives an empty URL.
            if (request != null)
            { 
            // Following function returns the functional url. If the generated url is changed, it has to be taken care in this function only. 
                url = RestAdapter.ConfigureURL(request, BackupSVC, "RegisterMount");
            }
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmRegisterMountRequest, SmRegisterMountResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }
            return response;
        }

        /// <summary>
        /// Gets mounts.
        /// </summary>
        /// <param name="request">SmGetMountRequest</param>
        /// <returns>SmGetMountResponse</returns>
        public SmGetMountResponse GetMount(SmGetMountRequest request)
        {
            SmGetMountResponse response = null;
            string url = String.Empty;

            // Null request gives an empty URL.
            if (request != null)
            { 
            // Following function returns the functional url. If the generated url is changed, it has to be taken care in this function only. 
                url = RestAdapter.ConfigureURL(request, BackupSVC, "GetMount");
            }
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmGetMountRequest, SmGetMountResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }
            return response;
        }

        /// <summary>
        /// Deletes a mount.
        /// </summary>
        /// <param name="request">SmDeleteMountRequest</param>
        /// <returns>SmDeleteMountResponse</returns>
        public SmDeleteMountResponse DeleteMount(SmDeleteMountRequest request)
        {
            SmDeleteMountResponse response = null;
            string url = String.Empty;

            // Null request gives an empty URL; the response is null when the web service is
            // disabled.
            if (request != null)
            { 
            // Following function returns the functional url. If the generated url is changed, it has to be taken care in this function only. 
                url = RestAdapter.ConfigureURL(request, BackupSVC, "DeleteMount");
            }
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmDeleteMountRequest, SmDeleteMountResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Update backup's custom expiration date, by
        /// reseting or archiving to some time in the future.
        /// </summary>
        /// <param name="request">SmUpdateBackupRequest</param>
        /// <returns>SmUpdateBackupResponse</returns>
        public SmUpdateBackupResponse UpdateBackup(
            SmUpdateBackupRequest request)
        {
            SmUpdateBackupResponse response = null;
            string url = String.Empty;

            // Expiration changes are computed by the service; this only relays the request.
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(
                    request, BackupSVC, "UpdateBackup");
            }
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog(
                    "Invoking Service with : " + url);
                response = RestAdapter.Invoke<
                    SmUpdateBackupRequest,
                    SmUpdateBackupResponse>(
                        request, "POST", url);
                LogUtility.WriteLog(
                    "Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Gets archived details of backups.
        /// </summary>
        /// <param name="request">SmGetArchivedDetailsRequest</param>
        /// <returns>SmGetArchivedDetailsResponse</returns>
        public SmGetArchivedDetailsResponse GetArchivedDetails(
            SmGetArchivedDetailsRequest request)
        {
            SmGetArchivedDetailsResponse response = null;
            string url = String.Empty;

            // Null request gives an empty URL, as above.
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(
                    request, BackupSVC, "GetArchivedDetails");
            }
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog(
                    "Invoking Service with : " + url);
                response = RestAdapter.Invoke<
                    SmGetArchivedDetailsRequest,
                    SmGetArchivedDetailsResponse>(
                        request, "POST", url);
                LogUtility.WriteLog(
                    "Invoking Service successfully : " + url);
            }

            return response;
        }
    }
}

/*
 * Calls the remote repository-management service to protect the repository, restore one of its
 * backups, or list its backups. Each method builds the URL from the request and an operation name.
 * Only when ServiceLocator.ServiceManager.UseWebService is set does it log that URL and post the
 * request. The backup listing alone goes through RestAdapter.InvokeXML instead of Invoke. With the
 * flag off, null is returned.
 */
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrHelper;

namespace SnapManager.SMSProxy
{
    public class RepositoryProxy
    {

        /// <summary>
        /// Unlike the .svc names in the other proxies, this path segment is passed to ConfigureURL
        /// exactly as written.
        /// </summary>
        readonly string RepositorySVC = "services//RepositoryManagement";


        public SMResult ProtectSmRepository(SmProtectRepositoryRequest request)
        {
            SMResult response = null;
            string url = string.Empty;

            if (null != request)
            {
                url = RestAdapter.ConfigureURL(request, RepositorySVC, "ProtectSmRepository");                                
            }            
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service with : " + url);
                // Protect and restore both return the general SMResult type rather than an
                // operation-specific response, and log nothing after the call.
                response = RestAdapter.Invoke<SmProtectRepositoryRequest, SMResult>(request, "POST", url, false, false);
            }                
            return response;
        }


        public SMResult RestoreSmRepositoryBackup(SmRecoveryRepositoryRequest request)
        {
            SMResult response = null;
            string url = string.Empty;
            if (null != request)
            {
                url = RestAdapter.ConfigureURL(request, RepositorySVC, "RestoreSmRepositoryBackup");
            }
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmRecoveryRepositoryRequest, SMResult>(request, "POST", url, false, false);
            }
            return response;
        }

        public SmRepositoryBackupResponse GetSmRepositoryBackups(SmRepositoryBackupRequest request)
        {
            SmRepositoryBackupResponse response = null;
            string url = string.Empty;
            if (null != request)
            {
                url = RestAdapter.ConfigureURL(request, RepositorySVC, "GetSmRepositoryBackups");
            }
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service with : " + url);
                // The only InvokeXML call here; it takes a sixth argument, true, which the Invoke
                // calls do not.
                response = RestAdapter.InvokeXML<SmRepositoryBackupRequest, SmRepositoryBackupResponse>(request, "POST", url, false, false,true);
            }
            return response;
        }
        
    }
}

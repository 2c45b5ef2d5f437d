/*
 * Implements the verification management contract as REST calls rather than WCF channels. Each
 * method builds a URL from the request, the verification service file and its own operation name,
 * then, when the registered service manager has UseWebService set, posts the request through
 * RestAdapter and returns the response it gives back. When UseWebService is false, no call is made
 * and every method returns null. Each method reads ServiceLocator.ServiceManager, so a manager
 * must be registered first or the call throws.
 */
using System.Net;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrHelper;

namespace SnapManager.SMSProxy
{
    internal class VerificationProxy : ISMVericationMgtService
    {
        public VerificationProxy()
        {
            
        }
#region Declaration
        /// <summary>
        /// Passed to RestAdapter.ConfigureURL as the service part of every operation URL.
        /// </summary>
        private readonly string VerificationMgtSVC = "VerificationService.svc";
#endregion
        public SmVerifyBackupResponse VerifyBackup(SmVerifyBackupRequest request)
        {
            string url = string.Empty;
            // A null request skips URL building, so url stays empty for both the log lines and the
            // Invoke call.
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, VerificationMgtSVC,
                    "VerifyBackup");
            }
            SmVerifyBackupResponse smVerifyBackupResponse = null;
            // Read on every call, so a change to UseWebService takes effect on the next request.
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                // Exceptions from Invoke are not caught here; the second log line is written only
                // when Invoke returns.
                LogUtility.WriteLog("Invoking Service with : " + url);
                smVerifyBackupResponse = RestAdapter.Invoke<SmVerifyBackupRequest, SmVerifyBackupResponse>(request,
                    WebRequestMethods.Http.Post, url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }
            
            // Null whenever UseWebService is false.
            return smVerifyBackupResponse;
        }
        public SmRegisterVerificationServerResponse RegisterVerificationServer(SmRegisterVerificationServerRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                // Same pattern as VerifyBackup; only the operation name and the request and
                // response types differ.
                url = RestAdapter.ConfigureURL(request, VerificationMgtSVC,
                   "RegisterVerificationServer");
            }
            
            SmRegisterVerificationServerResponse smRegisterVerificationServerResponse = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                smRegisterVerificationServerResponse = RestAdapter.Invoke<SmRegisterVerificationServerRequest, SmRegisterVerificationServerResponse>(request,
                    WebRequestMethods.Http.Post, url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }
            return smRegisterVerificationServerResponse;
        }

        public SmRegisterVerifyResultResponse RegisterVerificationResults(SmRegisterVerifyResultRequest request)
        {
            // Declared before the URL step here, unlike the other methods, which has no effect on
            // the result.
            SmRegisterVerifyResultResponse smRegisterVerifyResultResponse = null;
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, VerificationMgtSVC,
                   "RegisterVerificationResults");
            }
           if (ServiceLocator.ServiceManager.UseWebService)
           {
               LogUtility.WriteLog("Invoking Service with : " + url);
               smRegisterVerifyResultResponse = RestAdapter.Invoke<SmRegisterVerifyResultRequest, SmRegisterVerifyResultResponse>(request,
                   WebRequestMethods.Http.Post, url);
               LogUtility.WriteLog("Invoking Service successfully : " + url);
           }
            
            return smRegisterVerifyResultResponse;
        }

        public SmUnRegisterVerificationServerResponse UnRegisterVerificationServer(SmUnRegisterVerificationServerRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                // The operation name is the last argument and selects the endpoint within
                // VerificationService.svc.
                url = RestAdapter.ConfigureURL(request, VerificationMgtSVC,
                   "UnRegisterVerificationServer");
            }
          
            SmUnRegisterVerificationServerResponse smUnRegisterVerificationServerResponse = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                smUnRegisterVerificationServerResponse = RestAdapter.Invoke<SmUnRegisterVerificationServerRequest, SmUnRegisterVerificationServerResponse>(request,
                    WebRequestMethods.Http.Post, url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }
            return smUnRegisterVerificationServerResponse;
        }

        public SmGetVerificationServerResponse GetVerificationServers(SmGetVerificationServerRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                // Like the other operations this one is sent as POST, even though it only reads
                // the server list.
                url = RestAdapter.ConfigureURL(request, VerificationMgtSVC,
                   "GetVerificationServers");
            }
            SmGetVerificationServerResponse smGetVerificationServerResponse = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                smGetVerificationServerResponse = RestAdapter.Invoke<SmGetVerificationServerRequest, SmGetVerificationServerResponse>(request,
                    WebRequestMethods.Http.Post, url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }
            
            return smGetVerificationServerResponse;
        }
    }
}

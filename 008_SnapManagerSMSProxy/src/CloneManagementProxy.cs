using System;

using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrHelper;

namespace SnapManager.SMSProxy
{
    /// <summary>
    /// This class implements the CloneManagement interface
    /// </summary>
    internal class CloneManagementProxy : ISMCloneManagementService
    {
        /// <summary>
        /// All clone calls follow the backup pattern: the URL is built only for a non-null request,
        /// and the response stays null when web-service use is off.
        /// </summary>
        private readonly string CloneManagementSVC = "CloneManagementService.svc";

        /// <summary>
        /// Invokes the remote CreateClone API to create a Clone
        /// </summary>
        /// <param name="request">Clone Information</param>
        /// <returns>Operation status</returns>
        public SmCreateCloneResponse CreateClone(SmCreateCloneRequest request)
        {
            string url = String.Empty;

            // A null request still reaches Invoke with an empty URL if the web service is enabled.
            if (request != null)
            { 
            // Following function returns the functional url. If the generated url is changed, it has to be taken care in this function only. 
            url = RestAdapter.ConfigureURL(request, CloneManagementSVC, "CreateClone");
            }

            SmCreateCloneResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmCreateCloneRequest, SmCreateCloneResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Invokes the remote DeleteClone API to delete a Clone
        /// </summary>
        /// <param name="request">Clone Information</param>
        /// <returns>Operation status</returns>
        public SmDeleteCloneResponse DeleteClone(SmDeleteCloneRequest request)
        {
            string url = String.Empty;
            // Null request gives an empty URL.
            if (request != null)
            { 
            // Following function returns the functional url. If the generated url is changed, it has to be taken care in this function only. 
            url = RestAdapter.ConfigureURL(request, CloneManagementSVC, "DeleteClone");
            }
            SmDeleteCloneResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmDeleteCloneRequest, SmDeleteCloneResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }
            return response;
        }

        /// <summary>
        /// Invokes the remote  ExecuteCloneLifeCycle API to perform different phases of cloning
        /// </summary>
        /// <param name="request">Clone Information</param>
        /// <returns>Operation status</returns>
        public SmCloneLifeCycleResponse ExecuteCloneLifeCycle(SmCloneLifeCycleRequest request)
        {
            string url = String.Empty;
            // The life-cycle phase is carried inside the request; every phase uses the same
            // endpoint name.
            if (request != null)
            { 
            // Following function returns the functional url. If the generated url is changed, it has to be taken care in this function only. 
            url = RestAdapter.ConfigureURL(request, CloneManagementSVC, "ExecuteCloneLifeCycle");
                        }
            SmCloneLifeCycleResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmCloneLifeCycleRequest, SmCloneLifeCycleResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }
            return response;
        }

        /// <summary>
        /// Invokes the remote  GetClone API to get Clone details
        /// </summary>
        /// <param name="request">Clone Information</param>
        /// <returns>Operation status</returns>
        public SmGetCloneResponse GetClone(SmGetCloneRequest request)
        {
            string url = String.Empty;
            // Null request gives an empty URL.
            if (request != null)
            { 
            // Following function returns the functional url. If the generated url is changed, it has to be taken care in this function only. 
            url = RestAdapter.ConfigureURL(request, CloneManagementSVC, "GetClone");
            }
            SmGetCloneResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmGetCloneRequest, SmGetCloneResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }
            return response;
        }

        /// <summary>
        /// Invokes the remote RegisterClone API to Register a Clone
        /// </summary>
        /// <param name="request">Clone Information</param>
        /// <returns>Operation status</returns>
        public SmRegisterCloneResponse RegisterClone(SmRegisterCloneRequest request)
        {
            string url = String.Empty;
            // Null request gives an empty URL.
            if (request != null)
            { 
            // Following function returns the functional url. If the generated url is changed, it has to be taken care in this function only. 
            url = RestAdapter.ConfigureURL(request, CloneManagementSVC, "RegisterClone");
            }
            SmRegisterCloneResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmRegisterCloneRequest, SmRegisterCloneResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }
            return response;
        }

        /// <summary>
        /// Invokes the remote  UnRegisterClone API to UnRegister a Clone
        /// </summary>
        /// <param name="request">Clone Information</param>
        /// <returns>Operation status</returns>
        public SmDeleteCloneResponse UnRegisterClone(SmDeleteCloneRequest request)
        {
            string url = String.Empty;
            // This reuses the delete request and response types but targets the UnRegisterClone
            // endpoint, so only the operation name distinguishes it from DeleteClone.
            if (request != null)
            { 
            // Following function returns the functional url. If the generated url is changed, it has to be taken care in this function only. 
            url = RestAdapter.ConfigureURL(request, CloneManagementSVC, "UnRegisterClone");
            }
            SmDeleteCloneResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmDeleteCloneRequest, SmDeleteCloneResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }
            return response;
        }

        /// <summary>
        /// Invokes the remote  GetCloneByObject API to a Clone by SourceObjectId
        /// </summary>
        /// <param name="request">Clone Information</param>
        /// <returns>Operation status</returns>
        public SmGetCloneByObjectResponse GetCloneByObject(SmGetCloneByObjectRequest request)
        {
            string url = String.Empty;
            // Null request gives an empty URL.
            if (request != null)
            { 
            // Following function returns the functional url. If the generated url is changed, it has to be taken care in this function only. 
            url = RestAdapter.ConfigureURL(request, CloneManagementSVC, "GetCloneByObject");
            }
            SmGetCloneByObjectResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmGetCloneByObjectRequest, SmGetCloneByObjectResponse>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }
            return response;

        }
    }
}

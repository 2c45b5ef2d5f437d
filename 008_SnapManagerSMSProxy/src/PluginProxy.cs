/*
 * Forwards plugin operations of IPlugin to a remote PluginService.svc endpoint. Every method
 * except InstallPlugin follows the same shape. When the request is non-null, it asks
 * RestAdapter.ConfigureURL for a URL built from the request, the service file name and the
 * operation name. Then, only if the shared ServiceLocator.ServiceManager.UseWebService flag is
 * set, it logs that URL and posts the request through RestAdapter.Invoke or InvokeXML, returning
 * the typed response. The flag is read on every call, and ProxyFactory's static constructor sets
 * it, so it must be set before any method here is used.
 */
using System;
using System.ServiceModel;
using SnapMgrHelper;
using SnapMgrContracts;
using System.ServiceModel.Activation;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Runtime.Serialization.Json;
using SMCoreContracts;


namespace SnapManager.SMSProxy
{
    /// <summary>
    /// Its only state is the read-only service file name, and ProxyFactory hands out a single
    /// instance of it through its PluginProxy property.
    /// </summary>
    class PluginProxy : IPlugin
    {

        /// <summary>
        /// Service file name passed to ConfigureURL by every forwarding method here; changing it
        /// redirects all of them to another endpoint file.
        /// </summary>
        private readonly String PluginSVC = "PluginService.svc";

        #region "Plugin"

        /// <summary>
        /// Not forwarded: every call throws NotSupportedException whatever the request, and
        /// UseWebService is never consulted.
        /// </summary>
        public InstallPluginResponse InstallPlugin(InstallPluginRequest request)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The operation name given to ConfigureURL must match the operation the service exposes;
        /// this and the next four methods go through Invoke, while the rest use InvokeXML.
        /// </summary>
        public SmGetPluginInfoResponse GetPluginInfo(SmGetPluginInfoRequest request)
        {
            String uri = String.Empty;
            // A null request skips URL building and leaves uri empty; the empty string is still
            // logged, and it is passed to Invoke together with the null request.
            if (request != null)
                uri = RestAdapter.ConfigureURL(request, PluginSVC, "GetPluginInfo");
            SmGetPluginInfoResponse response = null;
            // Process-wide flag loaded by ProxyFactory from the UseWebService app setting; when it
            // is false no request is sent and the initial null is returned, so a null result can
            // mean either case.
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service with : " + uri);
                // Logging comes before the call, so the URL is recorded even if Invoke throws;
                // both trailing flags are false in every Invoke call in this class.
                response = RestAdapter.Invoke<SmGetPluginInfoRequest, SmGetPluginInfoResponse>(request, "POST", uri, false, false);
            }
            return response;
        }

        /// <summary>
        /// Same request and response types and same flow as GetPluginInfo; only the operation name
        /// differs, so any difference in the returned data comes from the service side.
        /// </summary>
        public SmGetPluginInfoResponse GetBasicPluginInfo(SmGetPluginInfoRequest request)
        {
            String uri = String.Empty;
            if (request != null)
                uri = RestAdapter.ConfigureURL(request, PluginSVC, "GetBasicPluginInfo");
            SmGetPluginInfoResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service with : " + uri);
                response = RestAdapter.Invoke<SmGetPluginInfoRequest, SmGetPluginInfoResponse>(request, "POST", uri, false, false);
            }
            return response;
        }


        /// <summary>
        /// Posts a configure-service request to the UpdatePluginInfo operation through Invoke and
        /// returns the configure-service response type.
        /// </summary>
        public SmConfigureServiceResponse UpdatePluginInfo(SmConfigureServiceRequest request)
        {
            String uri = String.Empty;
            if (request != null)
                uri = RestAdapter.ConfigureURL(request, PluginSVC, "UpdatePluginInfo");
            SmConfigureServiceResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service with : " + uri);
                response = RestAdapter.Invoke<SmConfigureServiceRequest, SmConfigureServiceResponse>(request, "POST", uri, false, false);
            }
            return response;
        }
          
        /// <summary>
        /// Despite their indentation, the log and invoke lines are inside the UseWebService branch,
        /// exactly as in the other methods.
        /// </summary>
        public SmGetHostPluginStatusResponse GetHostPluginStatus(SmGetHostPluginStatusRequest request)
        {
            String uri = String.Empty;
            if (request != null)
                uri = RestAdapter.ConfigureURL(request, PluginSVC, "GetHostPluginStatus");
            SmGetHostPluginStatusResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
            SnapMgrContracts.LogUtility.WriteLog("Invoking Service with : " + uri);
            response = RestAdapter.Invoke<SmGetHostPluginStatusRequest, SmGetHostPluginStatusResponse>(request, "POST", uri, false, false);
            }
            return response;
        }

        /// <summary>
        /// Write counterpart of GetHostPluginStatus, posted to SetHostPluginStatus with the same
        /// flow.
        /// </summary>
        public SmSetHostPluginStatusResponse SetHostPluginStatus(SmSetHostPluginStatusRequest request)
        {
            String uri = String.Empty;
            if (request != null)
                uri = RestAdapter.ConfigureURL(request, PluginSVC, "SetHostPluginStatus");
            SmSetHostPluginStatusResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service with : " + uri);
                response = RestAdapter.Invoke<SmSetHostPluginStatusRequest, SmSetHostPluginStatusResponse>(request, "POST", uri, false, false);
            }
            return response;
        }

        /// <summary>
        /// From here on, methods call InvokeXML instead of Invoke with three trailing flags; moving
        /// a method between the two changes how RestAdapter handles its request and response.
        /// </summary>
        public SmModifyPluginRepositoryResponse ModifyPluginRepository(SmModifyPluginRepositoryRequest request)
        {
            String uri = String.Empty;
            if (request != null)
                uri = RestAdapter.ConfigureURL(request, PluginSVC, "ModifyPluginRepository");
            SmModifyPluginRepositoryResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service with : " + uri);
                response = RestAdapter.InvokeXML<SmModifyPluginRepositoryRequest, SmModifyPluginRepositoryResponse>(request, "POST", uri, false, false,false);
            }
            return response;
        }

        /// <summary>
        /// Read side of ModifyPluginRepository, with the same InvokeXML call shape and all three
        /// flags false.
        /// </summary>
        public SmGetPluginRepositoryResponse GetPluginRepository(SmGetPluginRepositoryRequest request)
        {
            String uri = String.Empty;
            if (request != null)
                uri = RestAdapter.ConfigureURL(request, PluginSVC, "GetPluginRepository");
            SmGetPluginRepositoryResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service with : " + uri);
                response = RestAdapter.InvokeXML<SmGetPluginRepositoryRequest, SmGetPluginRepositoryResponse>(request, "POST", uri, false, false,false);
            }
            return response;
        }

        /// <summary>
        /// Posts to GetCFFromNOW through InvokeXML; the null-request and flag-off cases behave as
        /// in every other method here.
        /// </summary>
        public SmGetCFResponse GetCFFromNOW(SmGetCFRequest request)
        {
            String uri = String.Empty;
            if (request != null)
                uri = RestAdapter.ConfigureURL(request, PluginSVC, "GetCFFromNOW");
            SmGetCFResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service with : " + uri);
                response = RestAdapter.InvokeXML<SmGetCFRequest, SmGetCFResponse>(request, "POST", uri, false, false, false);
            }
            return response;
        }

        /// <summary>
        /// Same InvokeXML pattern, targeting the GetPluginFromNOW operation.
        /// </summary>
        public SmGetPluginFromNOWResponse GetPluginFromNOW(SmGetPluginFromNOWRequest request)
        {
            String uri = String.Empty;
            if (request != null)
                uri = RestAdapter.ConfigureURL(request, PluginSVC, "GetPluginFromNOW");
            SmGetPluginFromNOWResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service with : " + uri);
                response = RestAdapter.InvokeXML<SmGetPluginFromNOWRequest, SmGetPluginFromNOWResponse>(request, "POST", uri, false, false,false);
            }
            return response;
        }
        
        /// <summary>
        /// Same InvokeXML pattern, targeting the GetPluginEULAFromNOW operation.
        /// </summary>
        public SmGetPluginEULAFromNOWResponse GetPluginEULAFromNOW(SmGetPluginEULAFromNOWRequest request)
        {
            String uri = String.Empty;
            if (request != null)
                uri = RestAdapter.ConfigureURL(request, PluginSVC, "GetPluginEULAFromNOW");
            SmGetPluginEULAFromNOWResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service with : " + uri);
                response = RestAdapter.InvokeXML<SmGetPluginEULAFromNOWRequest, SmGetPluginEULAFromNOWResponse>(request, "POST", uri, false, false,false);
            }
            return response;
        }
   
        /// <summary>
        /// Requests a plugin package through InvokeXML, with the same three false flags.
        /// </summary>
        public SmGetPluginPackageResponse GetPluginPackage(SmGetPluginPackageRequest request)
        {
            String uri = String.Empty;
            if (request != null)
                uri = RestAdapter.ConfigureURL(request, PluginSVC, "GetPluginPackage");
            SmGetPluginPackageResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service with : " + uri);
                response = RestAdapter.InvokeXML<SmGetPluginPackageRequest, SmGetPluginPackageResponse>(request, "POST", uri, false, false,false);
            }
            return response;
        }

        /// <summary>
        /// Publishing takes the same POST path as retrieval; only the operation name and types set
        /// it apart from the read calls.
        /// </summary>
        public SmPublishPluginPackageResponse PublishPluginPackage(SmPublishPluginPackageRequest request)
        {
            String uri = String.Empty;
            if (request != null)
                uri = RestAdapter.ConfigureURL(request, PluginSVC, "PublishPluginPackage");
            SmPublishPluginPackageResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service with : " + uri);
                response = RestAdapter.InvokeXML<SmPublishPluginPackageRequest, SmPublishPluginPackageResponse>(request, "POST", uri, false, false,false);
            }
            return response;
        }

        /// <summary>
        /// Unlike InstallPlugin above, this operation is forwarded, by posting to
        /// InstallPluginOnHosts.
        /// </summary>
        public SmInstallPluginOnHostsResponse InstallPluginOnHosts(SmInstallPluginOnHostsRequest request)
        {
            String uri = String.Empty;
            if (request != null)
                uri = RestAdapter.ConfigureURL(request, PluginSVC, "InstallPluginOnHosts");
            SmInstallPluginOnHostsResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service with : " + uri);
                response = RestAdapter.InvokeXML<SmInstallPluginOnHostsRequest, SmInstallPluginOnHostsResponse>(request, "POST", uri, false, false,false);
            }
            return response;
        }

        /// <summary>
        /// Uninstall counterpart of InstallPluginOnHosts; the operation name is passed with the
        /// casing written here.
        /// </summary>
        public SmUnInstallPluginOnHostsResponse UnInstallPluginOnHosts(SmUnInstallPluginOnHostsRequest request)
        {
            String uri = String.Empty;
            if (request != null)
                uri = RestAdapter.ConfigureURL(request, PluginSVC, "UnInstallPluginOnHosts");
            SmUnInstallPluginOnHostsResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service with : " + uri);
                response = RestAdapter.InvokeXML<SmUnInstallPluginOnHostsRequest, SmUnInstallPluginOnHostsResponse>(request, "POST", uri, false, false,false);
            }
            return response;
        }
    
        /// <summary>
        /// Names the query request and response types with their SnapMgrContracts namespace.
        /// </summary>
        public SnapMgrContracts.SmExecuteQueryResponse ExecuteQuery(SnapMgrContracts.SmExecuteQueryRequest request)
        {
            String uri = String.Empty;
            if (request != null)
                uri = RestAdapter.ConfigureURL(request, PluginSVC, "ExecuteQuery");
            SnapMgrContracts.SmExecuteQueryResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service with : " + uri);
                // The only InvokeXML call in this class whose last argument is true; every other
                // InvokeXML call passes false there, so RestAdapter treats this operation
                // differently.
                response = RestAdapter.InvokeXML<SnapMgrContracts.SmExecuteQueryRequest, SnapMgrContracts.SmExecuteQueryResponse>(request, "POST", uri, false, false, true);
            }
            return response;
        }

        /// <summary>
        /// Stores a sync schedule by posting to the SetSyncCFSchedule operation.
        /// </summary>
        public SmSetSyncCFScheduleResponse SetSyncCFSchedule(SmSetSyncCFScheduleRequest request)
        {
            String uri = String.Empty;
            if (request != null)
                uri = RestAdapter.ConfigureURL(request, PluginSVC, "SetSyncCFSchedule");
            SmSetSyncCFScheduleResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service with : " + uri);
                response = RestAdapter.InvokeXML<SmSetSyncCFScheduleRequest, SmSetSyncCFScheduleResponse>(request, "POST", uri, false, false,false);
            }
            return response;
        }

        /// <summary>
        /// Reads the sync schedule back; this is the counterpart of SetSyncCFSchedule, with the
        /// same InvokeXML flags.
        /// </summary>
        public SmGetSyncCFScheduleResponse GetSyncCFSchedule(SmGetSyncCFScheduleRequest request)
        {
            String uri = String.Empty;
            if (request != null)
                uri = RestAdapter.ConfigureURL(request, PluginSVC, "GetSyncCFSchedule");
            SmGetSyncCFScheduleResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service with : " + uri);
                response = RestAdapter.InvokeXML<SmGetSyncCFScheduleRequest, SmGetSyncCFScheduleResponse>(request, "POST", uri, false, false,false);
            }
            return response;
        }
        #endregion
    }
}

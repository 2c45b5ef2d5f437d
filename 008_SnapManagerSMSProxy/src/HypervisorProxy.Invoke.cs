using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrHelper;

namespace SnapManager.SMSProxy
{
    public partial class HypervisorProxy
    {
        private readonly string HypervisorSVC = "HypervisorService.svc";

        /// <summary>
        /// Posts the request to HypervisorService.svc//methodName, as the other proxies do: the URL
        /// is built only for a non-null request, and null is returned when web-service use is off.
        /// </summary>
        private TRes Invoke<TReq, TRes>(TReq request, string methodName)
            where TReq : SmRequest
            where TRes : class, new()
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestAdapter.ConfigureURL(request, HypervisorSVC, methodName);
            }
            TRes response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<TReq, TRes>(request, "POST", url);
                LogUtility.WriteLog("Invoking Service successfully : " + url);
            }
            return response;
        }
    }
}

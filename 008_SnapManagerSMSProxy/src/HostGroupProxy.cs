/*
 * Relays host-group register, modify, list and unregister calls to the remote HostGroupService
 * endpoint. Every method follows the same path. ConfigureURL turns the request, the service file
 * name and the operation name into a URL. Only when ServiceLocator.ServiceManager.UseWebService is
 * true is the request POSTed through RestAdapter.Invoke, with a log line before and after the
 * call. With the flag off, each method returns null without any network call.
 */
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrHelper;

namespace SnapManager.SMSProxy
{
	internal class HostGroupProxy : ISMHostGroupService
	{

        /// <summary>
        /// Service file name shared by all four methods, so changing it redirects every host-group
        /// call.
        /// </summary>
        private readonly string HostSVC = "HostGroupService.svc";

		public SmRegisterHostGroupResponse RegisterHostGroup(SmRegisterHostGroupRequest request)
		{
		    var restUrl = string.Empty;

            // A null request skips URL building, so restUrl stays empty for the rest of the
            // method.
            if (null != request)
            {
                restUrl = RestAdapter.ConfigureURL(request, HostSVC, "RegisterHostGroup");

            }
			// Stays null, and is returned as null, whenever web service mode is off.
			SmRegisterHostGroupResponse response = null;

			if (ServiceLocator.ServiceManager.UseWebService)
			{
                LogUtility.WriteLog("Invoking Service with : " + restUrl);
                response = RestAdapter.Invoke<SmRegisterHostGroupRequest, SmRegisterHostGroupResponse>(request, "POST", restUrl, false, false);
                // Written only once Invoke returns; an exception from Invoke propagates uncaught
                // and leaves only the first log line.
                LogUtility.WriteLog("Invoking Service successfully : " + restUrl);
            }

            return response;
		}

		public SmModifyHostGroupResponse ModifyHostGroup(SmModifyHostGroupRequest request)
		{
            var restUrl = string.Empty;
            if (null != request)
            {
                restUrl = RestAdapter.ConfigureURL(request, HostSVC, "ModifyHostGroup");

            }
			SmModifyHostGroupResponse response = null;

			if (ServiceLocator.ServiceManager.UseWebService)
			{
				LogUtility.WriteLog("Invoking Service with : " + restUrl);
                response = RestAdapter.Invoke<SmModifyHostGroupRequest, SmModifyHostGroupResponse>(request, "POST", restUrl, false, false);
                LogUtility.WriteLog("Invoking Service successfully : " + restUrl);
            }
			return response;
		}

		/// <summary>
		/// Listing also goes through POST, with the same request-and-URL pair passed to Invoke as
		/// the write operations.
		/// </summary>
		public SmGetHostGroupResponse GetHostGroups(SmGetHostGroupRequest request)
		{
		    var restUrl = string.Empty;
            if (null != request)
            {
                restUrl = RestAdapter.ConfigureURL(request, HostSVC, "GetHostGroups");

            }
			SmGetHostGroupResponse response = null;

			if (ServiceLocator.ServiceManager.UseWebService)
			{

				LogUtility.WriteLog("Invoking Service with : " + restUrl);
                response = RestAdapter.Invoke<SmGetHostGroupRequest, SmGetHostGroupResponse>(request, "POST", restUrl, false, false);
                LogUtility.WriteLog("Invoking Service successfully : " + restUrl);
            }

            return response;
		}

		public SmUnRegisterHostGroupResponse UnRegisterHostGroup(SmUnRegisterHostGroupRequest request)
		{
            var restUrl = string.Empty;
            if (null != request)
            {
                restUrl = RestAdapter.ConfigureURL(request, HostSVC, "UnRegisterHostGroup");

            }
			SmUnRegisterHostGroupResponse response = null;

			if (ServiceLocator.ServiceManager.UseWebService)
			{
				
				LogUtility.WriteLog("Invoking Service with : " + restUrl);
				response = RestAdapter.Invoke<SmUnRegisterHostGroupRequest, SmUnRegisterHostGroupResponse>(request, "POST", restUrl, false, false);
				LogUtility.WriteLog("Invoking Service successfully : " + restUrl);
			}

			return response;
		}
	}
}

/*
 * Sends protection-group, policy, dataset and scheduler operations to the remote
 * ProtectionGroupService endpoint. Each implemented method first builds a URL from the request,
 * the service file name and an operation name through RestAdapter.ConfigureURL. If
 * ServiceLocator.ServiceManager.UseWebService is set, it then logs the URL, POSTs the request with
 * RestAdapter.Invoke, and logs again after the call returns. No state is kept between calls apart
 * from the constant service name, so the methods can be called in any order. Sequencing, such as
 * creating a group before attaching a policy, is left to the caller.
 */
using System;
using System.Collections.Generic;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrHelper;

namespace SnapManager.SMSProxy
{
    /// <summary>
    /// With no access modifier, the class is internal to its assembly.
    /// </summary>
    class ProtectionProxy : IProtectionGroup
    {
        #region IProtectionGroup Members

		/// <summary>
		/// Path segment passed to ConfigureURL by every implemented method; the operation name is
		/// the part that differs per call.
		/// </summary>
		private readonly string ProtectionSVC = "ProtectionGroupService.svc";

        public SmCreateProtectionGroupResponse CreateProtectionGroup(SmCreateProtectionGroupRequest request)
        {
            // Starts empty and stays empty when request is null, because ConfigureURL is then
            // never called.
            var url = string.Empty;
            if (null != request)
            {
                url = RestAdapter.ConfigureURL(request, ProtectionSVC, "CreateProtectionGroup");
            }
            // Left null when the web-service flag is off, so callers must handle a null response
            // rather than an empty one.
            SmCreateProtectionGroupResponse response = null;
            // The flag is read on every call rather than cached, so its current value decides each
            // call separately.
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service with : " + url);
                // The generic arguments name the request and reply contract types; the two
                // trailing false arguments are the same in every call in this class.
                response = RestAdapter.Invoke
                                    <SmCreateProtectionGroupRequest, SmCreateProtectionGroupResponse>
                                    (request, "POST", url, false, false);
                // Logged only after Invoke returns normally; an exception skips this line and
                // reaches the caller.
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Deletion follows the same build-URL, check-flag, POST path as creation; nothing here
        /// checks that the group exists first.
        /// </summary>
        public SmDeleteProtectionGroupResponse DeleteProtectionGroup(SmDeleteProtectionGroupRequest request)
        {
            var url = string.Empty;
            if (null != request)
            {
                url = RestAdapter.ConfigureURL(request, ProtectionSVC, "DeleteProtectionGroup");
            }
            SmDeleteProtectionGroupResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke
                                <SmDeleteProtectionGroupRequest, SmDeleteProtectionGroupResponse>
                                (request, "POST", url, false, false);
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        public SmModifyProtectionGroupResponse ModifyProtectionGroup(SmModifyProtectionGroupRequest request)
        {
            var url = string.Empty;
            if (null != request)
            {
                url = RestAdapter.ConfigureURL(request, ProtectionSVC, "ModifyProtectionGroup");
            }
            SmModifyProtectionGroupResponse response = null;

            // With the flag off no log line is written either, so a missing log entry means the
            // call was skipped.
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke
                                   <SmModifyProtectionGroupRequest, SmModifyProtectionGroupResponse>
                                   (request, "POST", url, false, false);
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Attaching and detaching a policy are separate operations with their own request types,
        /// and both go to the same service file.
        /// </summary>
        public SmAttachPolicyResponse AttachPolicy(SmAttachPolicyRequest request)
        {
            var url = string.Empty;
            if (null != request)
            {
                url = RestAdapter.ConfigureURL(request, ProtectionSVC, "AttachPolicy");
            }
            SmAttachPolicyResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmAttachPolicyRequest, SmAttachPolicyResponse>
                                                            (request,"POST",url,false,false);
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// Reading groups also uses POST, passing the request object to Invoke just as the write
        /// operations do.
        /// </summary>
        public SmGetProtectionGroupsResponse GetProtectionGroups(SmGetProtectionGroupsRequest request)
        {
            var url = string.Empty;
            if (null != request)
            {
                url = RestAdapter.ConfigureURL(request, ProtectionSVC, "GetProtectionGroups");
            }
            SmGetProtectionGroupsResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke
                    <SmGetProtectionGroupsRequest, SmGetProtectionGroupsResponse>
                    (request, "POST", url, false, false);
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// The response is returned as-is, with no check of any status it carries.
        /// </summary>
        public SmDetachPolicyResponse DetachPolicy(SmDetachPolicyRequest request)
        {
            var url = string.Empty;
            if (null != request)
            {
                url = RestAdapter.ConfigureURL(request, ProtectionSVC, "DetachPolicy");
            }
            SmDetachPolicyResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmDetachPolicyRequest, SmDetachPolicyResponse>
                                                            (request, "POST", url, false, false);
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;


        }

        /// <summary>
        /// The maintenance-mode setting travels inside the request, which this method passes on
        /// without changing it.
        /// </summary>
        public SmSetDatasetMaintenanceModeResponse SetDatasetMaintenanceMode(SmSetDatasetMaintenanceModeRequest request)
        {
            var url = string.Empty;
            if (null != request)
            {
                url = RestAdapter.ConfigureURL(request, ProtectionSVC, "SetDatasetMaintenanceMode");
            }

            SmSetDatasetMaintenanceModeResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmSetDatasetMaintenanceModeRequest, SmSetDatasetMaintenanceModeResponse>
                                                            (request, "POST", url, false, false);
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service successfully : " + url);
            }


            return response;
        }

        /// <summary>
        /// Job details are fetched on every call; nothing is cached, so each call repeats the round
        /// trip.
        /// </summary>
        public SmGetDatasetJobDetailsResponse GetDatasetJobDetails(SmGetDatasetJobDetailsRequest request)
        {
            var url = string.Empty;
            if (null != request)
            {
                url = RestAdapter.ConfigureURL(request, ProtectionSVC, "GetDatasetJobDetails");
            }
            SmGetDatasetJobDetailsResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmGetDatasetJobDetailsRequest, SmGetDatasetJobDetailsResponse>
                                                            (request, "POST", url, false, false);
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service successfully : " + url);
            }
            return response;
        }




        /// <summary>
        /// The operation string is GetSchedulers while the response type is SmGetSchedulerResponse;
        /// the string passed to ConfigureURL, not the type name, forms the URL.
        /// </summary>
        public SmGetSchedulerResponse GetSchedulers(SmGetSchedulerRequest request)
        {
            var url = string.Empty;
            if (null != request)
            {
                url = RestAdapter.ConfigureURL(request, ProtectionSVC, "GetSchedulers");
            }
            SmGetSchedulerResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SmGetSchedulerRequest, SmGetSchedulerResponse>
                                                            (request, "POST", url, false, false);
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service successfully : " + url);
            }

            return response;
        }

        /// <summary>
        /// The method name SchedulerTaskAction matches the operation string, while the contracts
        /// are named SmSetSchedulerTaskAction; renaming either side must leave the string intact.
        /// </summary>
        public SmSetSchedulerTaskActionResponse SchedulerTaskAction(SmSetSchedulerTaskActionRequest request)
        {
            var url = string.Empty;
            if (null != request)
            {
                url = RestAdapter.ConfigureURL(request, ProtectionSVC, "SchedulerTaskAction");
            }
            // Qualified with SnapMgrContracts; the unqualified name in the signature must refer to
            // this same type for the assignment and return to compile.
            SnapMgrContracts.SmSetSchedulerTaskActionResponse response = null;

            if (ServiceLocator.ServiceManager.UseWebService)
            {
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service with : " + url);
                response = RestAdapter.Invoke<SnapMgrContracts.SmSetSchedulerTaskActionRequest, SmSetSchedulerTaskActionResponse>
                                                            (request, "POST", url, false, false);
                SnapMgrContracts.LogUtility.WriteLog("Invoking Service successfully : " + url);
            }
            return response;
        }

        public List<SmKeyValue> GetDataSetNames(SmRequest request)
        {
            throw new NotImplementedException();
        }

        public SnapMgrContracts.SmGetDataSetLiteResponse GetDataSetLite(SnapMgrContracts.SmGetDataSetLiteRequest request)
        {
            throw new NotImplementedException();
        }

        public SmCopySchedulesResponse CopySchedules(SmCopySchedulesRequest request)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}

/*
 * Declares the WCF contract for protection groups. It covers creating, modifying and deleting
 * groups, attaching and detaching policies, and setting dataset maintenance mode. It also covers
 * reading groups, dataset job details, dataset names and DataSetLite views, listing schedulers,
 * applying scheduler task actions and copying schedules. Exposed operations are POSTs routed by a
 * template equal to the method name.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [ServiceContract]
    public interface IProtectionGroup
    {
        [OperationContract]
        [WebInvoke(UriTemplate = "CreateProtectionGroup", Method = "POST")]
        SmCreateProtectionGroupResponse CreateProtectionGroup(SmCreateProtectionGroupRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "DeleteProtectionGroup", Method = "POST")]
        SmDeleteProtectionGroupResponse DeleteProtectionGroup(SmDeleteProtectionGroupRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "ModifyProtectionGroup", Method = "POST")]
        SmModifyProtectionGroupResponse ModifyProtectionGroup(SmModifyProtectionGroupRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "AttachPolicy", Method = "POST")]
        SmAttachPolicyResponse AttachPolicy(SmAttachPolicyRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "DetachPolicy", Method = "POST")]
        SmDetachPolicyResponse DetachPolicy(SmDetachPolicyRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "SetDatasetMaintenanceMode", Method = "POST")]
        SmSetDatasetMaintenanceModeResponse SetDatasetMaintenanceMode(SmSetDatasetMaintenanceModeRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetProtectionGroups", Method = "POST")]
        SmGetProtectionGroupsResponse GetProtectionGroups(SmGetProtectionGroupsRequest request);

		[OperationContract]
		[WebInvoke(UriTemplate = "GetDatasetJobDetails", Method = "POST")]
		SmGetDatasetJobDetailsResponse GetDatasetJobDetails(SmGetDatasetJobDetailsRequest request);

		[OperationContract]
		[WebInvoke(UriTemplate = "GetSchedulers", Method = "POST")]
		SmGetSchedulerResponse GetSchedulers(SmGetSchedulerRequest request);

		[OperationContract]
		[WebInvoke(UriTemplate = "SchedulerTaskAction", Method = "POST")]
		SmSetSchedulerTaskActionResponse SchedulerTaskAction(SmSetSchedulerTaskActionRequest request);

		/// <summary>
		/// This operation takes the base SmRequest and returns a bare List&lt;SmKeyValue&gt;
		/// instead of a dedicated response object, so callers receive the list directly. It is the
		/// reason System.Collections.Generic is imported.
		/// </summary>
		[OperationContract]
		[WebInvoke(UriTemplate = "GetDataSetNames", Method = "POST")]
		List<SmKeyValue> GetDataSetNames(SmRequest request);

		[OperationContract]
		[WebInvoke(UriTemplate = "GetDataSetLite", Method = "POST")]
		SmGetDataSetLiteResponse GetDataSetLite(SmGetDataSetLiteRequest request);

		/// <summary>
		/// This member carries neither [OperationContract] nor [WebInvoke], so WCF does not publish
		/// it as a service operation. Implementers must still define it, and it can only be called
		/// on the implementing object directly.
		/// </summary>
		SmCopySchedulesResponse CopySchedules(SmCopySchedulesRequest request);
	}

}

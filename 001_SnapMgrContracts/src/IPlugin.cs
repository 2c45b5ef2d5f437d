/*
 * Declares the WCF contract for plugin administration. It covers installing plugins, reading and
 * updating plugin info, per-host plugin status, the plugin repository and its packages, installing
 * or removing plugins on hosts, publishing packages, queries and the CF sync schedule. Each
 * operation is a POST whose URI template repeats the method name, so renaming a method leaves its
 * route under the old name until the template string is changed as well.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using SMCoreContracts;

namespace SnapMgrContracts
{
	#region Plugin Service Interface.

	[ServiceContract]
	public interface IPlugin
	{
		/// <summary>
		/// InstallPlugin is the only operation here whose request and response types lack the Sm
		/// prefix. A change to InstallPluginRequest or InstallPluginResponse alters this route's
		/// wire format.
		/// </summary>
		[OperationContract]
		[WebInvoke(UriTemplate = "InstallPlugin", Method = "POST")]
		InstallPluginResponse InstallPlugin(InstallPluginRequest request);

		[OperationContract]
		[WebInvoke(UriTemplate = "GetPluginInfo", Method = "POST")]
		SmGetPluginInfoResponse GetPluginInfo(SmGetPluginInfoRequest request);

		/// <summary>
		/// This uses the general SmConfigureServiceRequest and SmConfigureServiceResponse pair
		/// rather than a plugin-specific pair. Any change to those types also changes what this
		/// route accepts and returns.
		/// </summary>
		[OperationContract]
		[WebInvoke(UriTemplate = "UpdatePluginInfo", Method = "POST")]
		SmConfigureServiceResponse UpdatePluginInfo(SmConfigureServiceRequest request);

		[OperationContract]
		[WebInvoke(UriTemplate = "GetHostPluginStatus", Method = "POST")]
		SmGetHostPluginStatusResponse GetHostPluginStatus(SmGetHostPluginStatusRequest request);

		[OperationContract]
		[WebInvoke(UriTemplate = "SetHostPluginStatus", Method = "POST")]
		SmSetHostPluginStatusResponse SetHostPluginStatus(SmSetHostPluginStatusRequest request);

		[OperationContract]
		[WebInvoke(UriTemplate = "ModifyPluginRepository", Method = "POST")]
		SmModifyPluginRepositoryResponse ModifyPluginRepository(SmModifyPluginRepositoryRequest request);

		[OperationContract]
		[WebInvoke(UriTemplate = "GetPluginRepository", Method = "POST")]
		SmGetPluginRepositoryResponse GetPluginRepository(SmGetPluginRepositoryRequest request);

		[OperationContract]
		[WebInvoke(UriTemplate = "GetPluginPackage", Method = "POST")]
		SmGetPluginPackageResponse GetPluginPackage(SmGetPluginPackageRequest request);

		/// <summary>
		/// Installing on hosts and uninstalling from hosts are separate routes, each with its own
		/// request and response pair. Callers choose the direction by URI, not by a flag in one
		/// shared request.
		/// </summary>
		[OperationContract]
		[WebInvoke(UriTemplate = "InstallPluginOnHosts", Method = "POST")]
		SmInstallPluginOnHostsResponse InstallPluginOnHosts(SmInstallPluginOnHostsRequest request);

		[OperationContract]
		[WebInvoke(UriTemplate = "UnInstallPluginOnHosts", Method = "POST")]
		SmUnInstallPluginOnHostsResponse UnInstallPluginOnHosts(SmUnInstallPluginOnHostsRequest request);

		[OperationContract]
		[WebInvoke(UriTemplate = "GetCFFromNOW", Method = "POST")]
		SmGetCFResponse GetCFFromNOW(SmGetCFRequest request);

		[OperationContract]
		[WebInvoke(UriTemplate = "GetPluginFromNOW", Method = "POST")]
		SmGetPluginFromNOWResponse GetPluginFromNOW(SmGetPluginFromNOWRequest request);

		[OperationContract]
		[WebInvoke(UriTemplate = "GetPluginEULAFromNOW", Method = "POST")]
		SmGetPluginEULAFromNOWResponse GetPluginEULAFromNOW(SmGetPluginEULAFromNOWRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "PublishPluginPackage", Method = "POST")]
        SmPublishPluginPackageResponse PublishPluginPackage(SmPublishPluginPackageRequest request);

		[OperationContract]
		[WebInvoke(UriTemplate = "ExecuteQuery", Method = "POST")]
		SmExecuteQueryResponse ExecuteQuery(SmExecuteQueryRequest request);

		/// <summary>
		/// SetSyncCFSchedule and GetSyncCFSchedule form a set/get pair, each with its own request
		/// and response type.
		/// </summary>
		[OperationContract]
		[WebInvoke(UriTemplate = "SetSyncCFSchedule", Method = "POST")]
		SmSetSyncCFScheduleResponse SetSyncCFSchedule(SmSetSyncCFScheduleRequest request);

		[OperationContract]
		[WebInvoke(UriTemplate = "GetSyncCFSchedule", Method = "POST")]
		SmGetSyncCFScheduleResponse GetSyncCFSchedule(SmGetSyncCFScheduleRequest request);

		/// <summary>
		/// This shares SmGetPluginInfoRequest and SmGetPluginInfoResponse with GetPluginInfo. Only
		/// the route and the implementing method differ, so the one response type has to carry
		/// whatever either call returns.
		/// </summary>
		[OperationContract]
		[WebInvoke(UriTemplate = "GetBasicPluginInfo", Method = "POST")]
		SmGetPluginInfoResponse GetBasicPluginInfo(SmGetPluginInfoRequest request);
	}

	#endregion

}

/*
 * Declares the WCF contract for clones. It covers creating and deleting clones, running a clone
 * lifecycle, looking clones up directly or by object, and registering or unregistering them. Every
 * operation is a POST routed by a URI template equal to its method name.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using SMCoreContracts;

namespace SnapMgrContracts
{
	#region SM Clone Management Service Interface.

	[ServiceContract]
	public interface ISMCloneManagementService
	{
		[OperationContract]
		[WebInvoke(UriTemplate = "CreateClone", Method = "POST")]
		SmCreateCloneResponse CreateClone(SmCreateCloneRequest request);

		[OperationContract]
		[WebInvoke(UriTemplate = "DeleteClone", Method = "POST")]
		SmDeleteCloneResponse DeleteClone(SmDeleteCloneRequest request);

		[OperationContract]
		[WebInvoke(UriTemplate = "ExecuteCloneLifeCycle", Method = "POST")]
		SmCloneLifeCycleResponse ExecuteCloneLifeCycle(SmCloneLifeCycleRequest request);

		[OperationContract]
		[WebInvoke(UriTemplate = "GetClone", Method = "POST")]
		SmGetCloneResponse GetClone(SmGetCloneRequest request);

		[OperationContract]
		[WebInvoke(UriTemplate = "GetCloneByObject", Method = "POST")]
		SmGetCloneByObjectResponse GetCloneByObject(SmGetCloneByObjectRequest request);

		[OperationContract]
		[WebInvoke(UriTemplate = "RegisterClone", Method = "POST")]
		SmRegisterCloneResponse RegisterClone(SmRegisterCloneRequest request);

		/// <summary>
		/// This reuses DeleteClone's request and response types, so a change to
		/// SmDeleteCloneRequest or SmDeleteCloneResponse alters both routes at once.
		/// </summary>
		[OperationContract]
		[WebInvoke(UriTemplate = "UnRegisterClone", Method = "POST")]
		SmDeleteCloneResponse UnRegisterClone(SmDeleteCloneRequest request);
	}

	#endregion
}

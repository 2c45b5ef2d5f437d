/*
 * A WCF contract for host group records, with register, modify, list and unregister operations,
 * each posted to a path named after the operation.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using SMCoreContracts;

namespace SnapMgrContracts {
    [ServiceContract]
    public interface ISMHostGroupService {
        [WebInvoke(UriTemplate = "RegisterHostGroup", Method = "POST")]
        [OperationContract]
        SmRegisterHostGroupResponse RegisterHostGroup(SmRegisterHostGroupRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "ModifyHostGroup", Method = "POST")]
        SmModifyHostGroupResponse ModifyHostGroup(SmModifyHostGroupRequest request);

        [WebInvoke(UriTemplate = "GetHostGroups", Method = "POST")]
        [OperationContract]
        SmGetHostGroupResponse GetHostGroups(SmGetHostGroupRequest request);

        /// <summary>
        /// Unregistration uses its own request and response pair rather than reusing the
        /// registration types.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UnRegisterHostGroup", Method = "POST")]
        SmUnRegisterHostGroupResponse UnRegisterHostGroup(SmUnRegisterHostGroupRequest request);
    }
}

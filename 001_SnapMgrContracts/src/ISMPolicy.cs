/*
 * A WCF contract to create, read, modify, delete, copy and validate policies, list their names,
 * and fetch their details and scheduler details. Most members take one request object.
 * GetAttachedPolicy takes none and GetPolicyDetails takes three plain parameters, and both return
 * a list of SmKeyValue pairs instead of a response type.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using SMCoreContracts;

namespace SnapMgrContracts {

    [ServiceContract]
    public interface ISMPolicy {
        [WebInvoke(UriTemplate = "CreatePolicy", Method = "POST")]
        [OperationContract]
        SmCreatePolicyResponse CreatePolicy(SmCreatePolicyRequest request);

        [WebInvoke(UriTemplate = "GetPolicy", Method = "POST")]
        [OperationContract]
        SmGetPolicyResponse GetPolicy(SmGetPolicyRequest request);

        [WebInvoke(UriTemplate = "ModifyPolicy", Method = "POST")]
        [OperationContract]
        SmModifyPolicyResponse ModifyPolicy(SmModifyPolicyRequest request);

        [WebInvoke(UriTemplate = "DeletePolicy", Method = "POST")]
        [OperationContract]
        SmDeletePolicyResponse DeletePolicy(SmDeletePolicyRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "CopyPolicy", Method = "POST")]
        SmCopyPolicyResponse CopyPolicy(SmCopyPolicyRequest request);

        /// <summary>
        /// This is mapped to GET rather than POST, so it carries no body and is called with a plain
        /// request to the path.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetAttachedPolicy", Method = "GET")]
        List<SmKeyValue> GetAttachedPolicy();

        /// <summary>
        /// Method is left unset on this and the members below, so WebInvoke falls back to its
        /// default verb, POST.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetPolicyNames")]
        SmGetPolicyNamesResponse GetPolicyNames(SmGetPolicyNamesRequest request);

        [WebInvoke(UriTemplate = "GetPolicyNamesByType")]
        [OperationContract]
        SmGetPolicyNamesByTypeResponse GetPolicyNamesByType(SmGetPolicyNamesByTypeRequest request);

        /// <summary>
        /// Wrapped body style is needed because the call has three body parameters. The request
        /// body must be a wrapper whose members are named Id, name and type, matching the parameter
        /// names exactly.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetPolicyDetails", BodyStyle = WebMessageBodyStyle.Wrapped)]
        List<SmKeyValue> GetPolicyDetails(long Id, string name, string type);

        [WebInvoke(UriTemplate = "GetPolicySchedulerDetails")]
        [OperationContract]
        SmGetPolicySchedulerDetailsResponse GetPolicySchedulerDetails(SmGetPolicySchedulerDetailsRequest request);

        [WebInvoke(UriTemplate = "ValidatePolicy")]
        [OperationContract]
        SmvalidatePolicyResponse ValidatePolicy(SmvalidatePolicyRequest request);
    }
}

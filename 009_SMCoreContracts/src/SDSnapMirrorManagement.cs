/*
 * WCF service contract exposed over HTTP for SnapMirror queries, updates, retention policy rules,
 * restores and history. Every operation is a POST to a relative path equal to its method name,
 * with the single request object carried in the body and the response returned in the reply.
 */
namespace SMCoreContracts {
    using System;
    using System.ServiceModel;
    
    
    [System.ServiceModel.ServiceContractAttribute()]
    public interface SDSnapMirrorManagement {
        
        /// <summary>
        /// The UriTemplate is resolved against the endpoint address, so a client posts to that
        /// address plus this path; changing the template moves the route without renaming the
        /// operation.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(UriTemplate="GetSnapMirrorInfo", Method="POST")]
        GetSnapMirrorInfoResponse GetSnapMirrorInfo(GetSnapMirrorInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(UriTemplate="UpdateSnapMirror", Method="POST")]
        UpdateSnapMirrorResponse UpdateSnapMirror(UpdateSnapMirrorRequest request);
        
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(UriTemplate="GetVolumeSnapmirrorStatus", Method="POST")]
        VolumeSnapmirrorStatusResponse GetVolumeSnapmirrorStatus(VolumeSnapmirrorStatusRequest request);
        
        /// <summary>
        /// The route and operation use SnapMirror names while the message types carry retention
        /// policy names; the two rule operations below follow the same pairing.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(UriTemplate="GetSnapMirrorPolicy", Method="POST")]
        GetRetentionPolicyResponse GetSnapMirrorPolicy(GetRetentionPolicyRequest request);
        
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(UriTemplate="SetSnapMirrorPolicyRule", Method="POST")]
        SetRetentionPolicyRuleResponse SetSnapMirrorPolicyRule(SetRetentionPolicyRuleRequest request);
        
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(UriTemplate="RemoveSnapMirrorPolicyRule", Method="POST")]
        RemoveRetentionPolicyRuleResponse RemoveSnapMirrorPolicyRule(RemoveRetentionPolicyRuleRequest request);
        
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(UriTemplate="SnapMirrorRestore", Method="POST")]
        SnapMirrorRestoreResponse SnapMirrorRestore(SnapMirrorRestoreRequest request);
        
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(UriTemplate="SnapMirrorHistory", Method="POST")]
        SnapMirrorHistoryResponse SnapMirrorHistory(SnapMirrorHistoryRequest request);
    }
}

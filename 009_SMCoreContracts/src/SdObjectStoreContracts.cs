using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Xml.Serialization;

namespace SMCoreContracts
{
    [GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType = true)]
    public enum SDTargetPortPortType
    {
        iscsi,
        fcp,
    }

    [ServiceContract]
    public interface SDVolumeManagement
    {

        [OperationContract]
        [WebInvoke(
             Method = "POST",
             UriTemplate = "GetVolumes")]
        GetVolumesResponse GetVolumes(GetVolumesRequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ProvisionVolume")]
        ProvisionVolumeResponse ProvisionVolume(ProvisionVolumeRequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CreateVolumeClone")]
        CreateVolumeCloneResponse CreateVolumeClone(CreateVolumeCloneRequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "RemoveVolume")]
        SDGetRemoveVolumeResponse RemoveVolume(SDGetRemoveVolumeRequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SetVolumeState")]
        SetVolumeStateResponse SetVolumeState(SetVolumeStateRequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DismountVolume")]
        DismountVolumeResponse DismountVolume(DismountVolumeRequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateVolumeAttributes")]
        UpdateExportPolicyResponse UpdateExportPolicy(UpdateExportPolicyRequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetQtrees")]
        GetQtreesResponse GetQtrees(GetQtreesRequest request);
    }


    [ServiceContract]
    public interface SDVolumeSplitManagement
    {


        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EstimateVolumeSplit")]
        VolumeSplitEstimateResponse EstimateVolumeSplit(VolumeSplitEstimateRequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "StartVolumeSplit")]
        VolumeSplitStartResponse StartVolumeSplit(VolumeSplitStartRequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "StopVolumeSplit")]
        VolumeSplitStopResponse StopVolumeSplit(VolumeSplitStopRequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "VolumeSplitStatus")]
        VolumeSplitStatusResponse VolumeSplitStatus(VolumeSplitStatusRequest request);
    }

    [ServiceContract]
    public interface SDVserverManagement
    {

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetVserverInfo")]
        GetVserverInfoResponse GetVserverInfo(GetVserverInfoRequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetVserverExportRule")]
        GetVserverExportRuleResponse GetVserverExportRule(GetVserverExportRuleRequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "NewExportRule")]
        NewExportRuleResponse NewExportRule(NewExportRuleRequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetExportPolicy")]
        GetExportPolicyResponse GetExportPolicy(GetExportPolicyRequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "NewExportPolicy")]
        NewExportPolicyResponse NewExportPolicy(NewExportPolicyRequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "RemoveExportPolicyResponse")]
        RemoveExportPolicyResponse RemoveExportPolicy(RemoveExportPolicyRequest request);
    }
}

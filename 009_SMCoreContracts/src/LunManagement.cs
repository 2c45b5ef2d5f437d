/*
 * Declares the LUN service and the LunStatus flags. It has twenty-eight operations, and each is
 * both a WCF operation and an HTTP POST endpoint whose URI template is the method name. The
 * operations cover creating, deleting, resizing and renaming LUNs, mappings and reporting nodes,
 * signatures, serial numbers, attributes, geometry, size limits, online and offline state, and
 * target LUNs. Each takes one request type and returns its own response type.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace SMCoreContracts
{
    [ServiceContract]
    public interface LunManagement
    {
        /// <summary>
        /// The URI template is one literal segment equal to the method name, so the HTTP address is
        /// the base address plus CreateLUN. Renaming either the template or the method breaks
        /// existing HTTP or SOAP callers.
        /// </summary>
        [WebInvoke(UriTemplate = "CreateLUN", Method = "POST")]
        [OperationContract]
        CreateLunResponse CreateLUN(CreateLunRequest request);

        /// <summary>
        /// Attribute order differs between operations, with OperationContract before or after
        /// WebInvoke, and this has no effect on the contract.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DeleteLUN", Method = "POST")]
        DeleteLunResponse DeleteLUN(DeleteLunRequest request);

        /// <summary>
        /// GetLUNs uses POST like all the others, so its request travels in the body. With
        /// WebInvoke's default bare body style, that body is the request object itself.
        /// </summary>
        [WebInvoke(UriTemplate = "GetLUNs", Method = "POST")]
        [OperationContract]
        GetLunResponse GetLUNs(GetLunRequest request);

        /// <summary>
        /// Mappings have their own create, delete and query operations, separate from creating and
        /// deleting LUNs.
        /// </summary>
        [WebInvoke(UriTemplate = "CreateLUNMapping", Method = "POST")]
        [OperationContract]
        CreateLunMappingResponse CreateLUNMapping(CreateLunMappingRequest request);

        [WebInvoke(UriTemplate = "DeleteLUNMapping", Method = "POST")]
        [OperationContract]
        DeleteLunMappingResponse DeleteLUNMapping(DeleteLunMappingRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetLunMappingInfo", Method = "POST")]
        GetLunMappingInfoResponse GetLunMappingInfo(GetLunMappingInfoRequest request);

        /// <summary>
        /// The signature and attribute operations come in Get/Set pairs, each with distinct request
        /// and response types.
        /// </summary>
        [WebInvoke(UriTemplate = "GetLUNSignature", Method = "POST")]
        [OperationContract]
        GetLunSignatureResponse GetLUNSignature(GetLunSignatureRequest request);

        [WebInvoke(UriTemplate = "SetLUNSignature", Method = "POST")]
        [OperationContract]
        SetLunSignatureResponse SetLUNSignature(SetLunSignatureRequest request);

        [WebInvoke(UriTemplate = "GetLUNAttribute", Method = "POST")]
        [OperationContract]
        GetLunAttributeResponse GetLUNAttribute(GetLunAttributeRequest request);

        [WebInvoke(UriTemplate = "SetLUNAttribute", Method = "POST")]
        [OperationContract]
        SetLunAttributeResponse SetLUNAttribute(SetLunAttributeRequest request);

        [WebInvoke(UriTemplate = "GetLunGeometry", Method = "POST")]
        [OperationContract]
        GetLunGeometryResponse GetLunGeometry(GetLunGeometryRequest request);

        [WebInvoke(UriTemplate = "GetDiskGuid", Method = "POST")]
        [OperationContract]
        GetDiskGuidResponse GetDiskGuid(GetDiskGuidRequest request);

        [WebInvoke(UriTemplate = "GetLUNSize", Method = "POST")]
        [OperationContract]
        GetLunSizeResponse GetLUNSize(GetLunSizeRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "ResizeLUN", Method = "POST")]
        ResizeLunResponse ResizeLUN(ResizeLunRequest request);

        [WebInvoke(UriTemplate = "GetLunInfo", Method = "POST")]
        [OperationContract]
        GetLunInfoResponse GetLunInfo(GetLunInfoRequest request);

        [WebInvoke(UriTemplate = "GetLUNInquiryInfo", Method = "POST")]
        [OperationContract]
        GetLUNInquiryInfoResponse GetLUNInquiryInfo(GetLUNInquiryInfoRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "OfflineLun", Method = "POST")]
        OfflineLunResponse OfflineLun(OfflineLunRequest request);

        [WebInvoke(UriTemplate = "OnlineLun", Method = "POST")]
        [OperationContract]
        OnlineLunResponse OnlineLun(OnlineLunRequest request);

        [WebInvoke(UriTemplate = "GetLunSerialNumber", Method = "POST")]
        [OperationContract]
        GetLunSerialNumberResponse GetLunSerialNumber(GetLunSerialNumberRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "SetLunSerialNumber", Method = "POST")]
        SetLunSerialNumberResponse SetLunSerialNumber(SetLunSerialNumberRequest request);

        [WebInvoke(UriTemplate = "GetTargetLunSerialNumber", Method = "POST")]
        [OperationContract]
        GetTargetLunSerialNumberResponse GetTargetLunSerialNumber(GetTargetLunSerialNumberRequest request);

        [WebInvoke(UriTemplate = "GetTargetLunPath", Method = "POST")]
        [OperationContract]
        GetTargetLunPathResponse GetTargetLunPath(GetTargetLunPathRequest request);

        /// <summary>
        /// This is a different operation from IVSSSupport.SDCreateTargetLun, in another contract
        /// and with other request and response types.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CreateTargetLun", Method = "POST")]
        CreateTargetLunResponse CreateTargetLun(CreateTargetLunRequest request);

        [WebInvoke(UriTemplate = "RenameLUN", Method = "POST")]
        [OperationContract]
        RenameLunResponse RenameLUN(RenameLunRequest request);

        [WebInvoke(UriTemplate = "GetLUNMaxSize", Method = "POST")]
        [OperationContract]
        GetLUNMaxSizeResponse GetLUNMaxSize(GetLUNMaxSizeRequest request);

        /// <summary>
        /// Reporting nodes are added and removed through two separate operations.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddLunMapReportingNodes", Method = "POST")]
        AddLunMapReportingNodesResponse AddLunMapReportingNodes(AddLunMapReportingNodesRequest request);

        [WebInvoke(UriTemplate = "RemoveLunMapReportingNodes", Method = "POST")]
        [OperationContract]
        RemoveLunMapReportingNodesResponse RemoveLunMapReportingNodes(RemoveLunMapReportingNodesRequest request);

        [WebInvoke(UriTemplate = "GetLUNInitiatorLoggedIn", Method = "POST")]
        [OperationContract]
        GetLUNInitiatorLoggedInResponse GetLUNInitiatorLoggedIn(GetLUNInitiatorLoggedInRequest request);
    }

    /// <summary>
    /// Flags enum in which each member is a distinct bit from 1 to 64, so one status can combine
    /// several. For example, Online | ReadOnly = 32 + 16 = 48, which equals no single member, so
    /// test with HasFlag or a mask and not with ==. No member is 0, so 0 means that no flag is set.
    /// </summary>
    [Flags]
    public enum LunStatus
    {
        /// <summary>
        /// Offline (1) and Online (32) are separate bits, so the type itself does not prevent both,
        /// or neither, from being set.
        /// </summary>
        Offline = 1,
        NvRamFail = 2,
        NoVirtualDisk = 4,
        NoSpace = 8,
        ReadOnly = 16,
        Online = 32,
        /// <summary>
        /// Corrupt is the highest bit, 64; a new flag would take 128 to keep the bits disjoint.
        /// </summary>
        Corrupt = 64
    }
}

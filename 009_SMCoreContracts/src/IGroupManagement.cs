/*
 * Declares the igroup service and the OS-type and protocol enums it uses. It has seven operations,
 * and each is both a WCF operation and an HTTP POST endpoint whose URI template is the method
 * name. Every operation takes one request object and returns its own response type. Both enums use
 * an empty data-contract namespace, so their XML carries no namespace.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace SMCoreContracts
{
    [ServiceContract]
    public interface IgroupManagement
    {
        /// <summary>
        /// Every route uses POST, so GetIgroup also receives its request in the message body and
        /// not in the URI. The order of the two attributes has no effect.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetIgroup", Method = "POST")]
        GetIgroupResponse GetIgroup(GetIgroupRequest request);

        [WebInvoke(UriTemplate = "CreateIgroup", Method = "POST")]
        [OperationContract]
        CreateIgroupResponse CreateIgroup(CreateIgroupRequest request);

        [WebInvoke(UriTemplate = "AddInitiatorToIgroup", Method = "POST")]
        [OperationContract]
        AddInitiatorToIgroupResponse AddInitiatorToIgroup(AddInitiatorToIgroupRequest request);

        [WebInvoke(UriTemplate = "BindIgroupToPortset", Method = "POST")]
        [OperationContract]
        BindIgroupToPortSetResponse BindIgroupToPortset(BindIgroupToPortSetRequest request);

        [WebInvoke(UriTemplate = "UnBindIgroupFromPortset", Method = "POST")]
        [OperationContract]
        UnBindIgroupFromPortSetResponse UnBindIgroupFromPortset(UnBindIgroupFromPortSetRequest request);

        [WebInvoke(UriTemplate = "RenameIgroup", Method = "POST")]
        [OperationContract]
        RenameIgroupResponse RenameIgroup(RenameIgroupRequest request);

        [WebInvoke(UriTemplate = "RemoveIgroup", Method = "POST")]
        [OperationContract]
        RemoveIgroupResponse RemoveIgroup(RemoveIgroupRequest request);
    }

    /// <summary>
    /// Each explicit EnumMember Value fixes the wire name, so a member can be renamed in code
    /// without changing the XML that is sent or accepted.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    public enum IgroupOSTypeEnum
    {
        [EnumMember(Value = "solaris")]
        solaris,
        [EnumMember(Value = "windows")]
        windows,
        [EnumMember(Value = "hpux")]
        hpux,
        [EnumMember(Value = "aix")]
        aix,
        [EnumMember(Value = "linux")]
        linux,
        [EnumMember(Value = "netware")]
        netware,
        [EnumMember(Value = "vmware")]
        vmware,
        [EnumMember(Value = "openvms")]
        openvms,
        [EnumMember(Value = "xen")]
        xen,
        [EnumMember(Value = "hyper_v")]
        hyper_v,
        /// <summary>
        /// With no Value given, windows_2008 is serialized under its member name, as the explicit
        /// entries are.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        windows_2008
    }

    /// <summary>
    /// Holds three protocol values with explicit lowercase wire names, in the same empty namespace
    /// as the OS-type enum.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    public enum IgroupProtocolEnum
    {
        [EnumMember(Value = "mixed")]
        mixed,
        [EnumMember(Value = "fcp")]
        fcp,
        [EnumMember(Value = "iscsi")]
        iscsi
    }
}

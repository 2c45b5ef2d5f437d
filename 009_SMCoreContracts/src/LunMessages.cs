/*
 * Defines request and response contracts for LUN and disk operations on a storage system, plus
 * adding a disk to a cluster. Most requests name a StorageSystem, and some also a LUN Path; every
 * response derived from SmResponseBase presets an SDMessage Result in its constructor. No member
 * sets Order, so the data contract serializer writes the base members first and then these in
 * alphabetical order, not in source order. [Serializable] also lets field-based binary
 * serialization copy the types, apart from any DataMember marking. The cluster disk pair derives
 * from no base class.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// Reads one named attribute of the LUN at Path.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class GetLunAttributeRequest : SmRequestBase
    {
        /// <summary>
        /// The wire order is Name, Path, StorageSystem, because it is alphabetical when no Order is
        /// set; renaming a member changes both its name and its place on the wire.
        /// </summary>
        [DataMember]
        public string StorageSystem { get; set; }
        /// <summary>
        /// Path and StorageSystem are plain strings, and no format is enforced here.
        /// </summary>
        [DataMember]
        public string Path { get; set; }
        /// <summary>
        /// Each request names a single attribute, so reading several attributes takes one request
        /// apiece.
        /// </summary>
        [DataMember]
        public string Name { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class GetLunAttributeResponse : SmResponseBase
    {
        public GetLunAttributeResponse()
        {
            // Gives a response built in code a Result to fill in at once; the data contract
            // serializer creates objects without running constructors, so a received response that
            // lacks a Result member has it null.
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }

        /// <summary>
        /// Name and Value travel as plain strings, so the attribute's type is not carried; on the
        /// wire they come as Name, Result, Value.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Value { get; set; }
    }

    /// <summary>
    /// Sets one named attribute of the LUN at Path.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SetLunAttributeRequest : SmRequestBase
    {
        [DataMember]
        public string StorageSystem { get; set; }
        [DataMember]
        public string Path { get; set; }
        [DataMember]
        public string Name { get; set; }
        /// <summary>
        /// It has the same members as GetLunAttributeRequest plus Value, so the wire order is Name,
        /// Path, StorageSystem, Value.
        /// </summary>
        [DataMember]
        public string Value { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SetLunAttributeResponse : SmResponseBase
    {
        public SetLunAttributeResponse()
        {
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SetLunSignatureResponse : SmResponseBase
    {
        public SetLunSignatureResponse()
        {
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class GetLunGeometryRequest : SmRequestBase
    {
        /// <summary>
        /// This request and each request down to RenameLunRequest carry StorageSystem as their only
        /// own member; anything more they send comes from what SmRequestBase defines.
        /// </summary>
        [DataMember]
        public string StorageSystem { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class GetLunGeometryResponse : SmResponseBase
    {
        /// <summary>
        /// This response and each response down to RenameLunResponse have Result as their only own
        /// member.
        /// </summary>
        public GetLunGeometryResponse()
        {
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class GetDiskGuidRequest : SmRequestBase
    {
        [DataMember]
        public string StorageSystem { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class GetDiskGuidResponse : SmResponseBase
    {
        public GetDiskGuidResponse()
        {
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class GetLunSizeRequest : SmRequestBase
    {
        [DataMember]
        public string StorageSystem { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class GetLunSizeResponse : SmResponseBase
    {
        public GetLunSizeResponse()
        {
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class GetLUNInquiryInfoRequest : SmRequestBase
    {
        [DataMember]
        public string StorageSystem { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class GetLUNInquiryInfoResponse : SmResponseBase
    {
        public GetLUNInquiryInfoResponse()
        {
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class OfflineLunRequest : SmRequestBase
    {
        [DataMember]
        public string StorageSystem { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class OfflineLunResponse : SmResponseBase
    {
        public OfflineLunResponse()
        {
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }
    }

    /// <summary>
    /// Offline and online requests carry the same single member, so only the message type tells the
    /// two operations apart.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class OnlineLunRequest : SmRequestBase
    {
        [DataMember]
        public string StorageSystem { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class OnlineLunResponse : SmResponseBase
    {
        public OnlineLunResponse()
        {
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class GetLunSerialNumberRequest : SmRequestBase
    {
        [DataMember]
        public string StorageSystem { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class GetLunSerialNumberResponse : SmResponseBase
    {
        public GetLunSerialNumberResponse()
        {
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SetLunSerialNumberRequest : SmRequestBase
    {
        [DataMember]
        public string StorageSystem { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SetLunSerialNumberResponse : SmResponseBase
    {
        public SetLunSerialNumberResponse()
        {
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }
    }

    /// <summary>
    /// It has the same shape as GetLunSerialNumberRequest; the two are told apart by type alone.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class GetTargetLunSerialNumberRequest : SmRequestBase
    {
        [DataMember]
        public string StorageSystem { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class GetTargetLunSerialNumberResponse : SmResponseBase
    {
        public GetTargetLunSerialNumberResponse()
        {
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class GetTargetLunPathRequest : SmRequestBase
    {
        [DataMember]
        public string StorageSystem { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class GetTargetLunPathResponse : SmResponseBase
    {
        public GetTargetLunPathResponse()
        {
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class CreateTargetLunRequest : SmRequestBase
    {
        [DataMember]
        public string StorageSystem { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class CreateTargetLunResponse : SmResponseBase
    {
        public CreateTargetLunResponse()
        {
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class RenameLunRequest : SmRequestBase
    {
        [DataMember]
        public string StorageSystem { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class RenameLunResponse : SmResponseBase
    {
        public RenameLunResponse()
        {
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }
    }

    /// <summary>
    /// NewSize is in bytes.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class ResizeLunRequest : SmRequestBase
    {
        [DataMember]
        public string StorageSystem { get; set; }
        [DataMember]
        public string Path { get; set; }
        /// <summary>
        /// Unsigned, so a negative size cannot be expressed; in bytes, so 10 GiB is 10 × 1073741824
        /// = 10737418240. The wire order is NewSize, Path, StorageSystem.
        /// </summary>
        [DataMember]
        public ulong NewSize { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class ResizeLunResponse : SmResponseBase
    {
        public ResizeLunResponse()
        {
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class GetLUNMaxSizeRequest : SmRequestBase
    {
        [DataMember]
        public string StorageSystem { get; set; }
        /// <summary>
        /// Path picks the LUN; the wire order is Path, StorageSystem.
        /// </summary>
        [DataMember]
        public string Path { get; set; }
    }

    /// <summary>
    /// Largest size, in bytes, the LUN can grow to, without and with the snapshot reserve.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class GetLUNMaxSizeResponse : SmResponseBase
    {
        /// <summary>
        /// Result is preset here as in the other responses, while the two sizes start at 0 until
        /// set, so a 0 cannot be told apart from an unset value.
        /// </summary>
        public GetLUNMaxSizeResponse()
        {
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }

        /// <summary>
        /// This is a signed long, while ResizeLunRequest.NewSize is a ulong, so passing either size
        /// into a resize needs an explicit conversion.
        /// </summary>
        [DataMember]
        public long SizeWithoutSnapshotReserve { get; set; }

        [DataMember]
        public long SizeWithSnapshotReserve { get; set; }
    }

    /// <summary>
    /// Adds the reporting nodes of the map of the LUN at Path to Igroup.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class AddLunMapReportingNodesRequest : SmRequestBase
    {
        [DataMember]
        public string StorageSystem { get; set; }
        [DataMember]
        public string Path { get; set; }
        /// <summary>
        /// Igroup names the initiator group; the wire order is Igroup, Path, StorageSystem.
        /// </summary>
        [DataMember]
        public string Igroup { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class AddLunMapReportingNodesResponse : SmResponseBase
    {
        public AddLunMapReportingNodesResponse()
        {
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class RemoveLunMapReportingNodesRequest : SmRequestBase
    {
        [DataMember]
        public string StorageSystem { get; set; }
        [DataMember]
        public string Path { get; set; }
        /// <summary>
        /// It has the same three members in the same wire order as AddLunMapReportingNodesRequest.
        /// </summary>
        [DataMember]
        public string Igroup { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class RemoveLunMapReportingNodesResponse : SmResponseBase
    {
        public RemoveLunMapReportingNodesResponse()
        {
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }
    }

    /// <summary>
    /// Asks whether Initiator is logged in to the storage system.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class GetLUNInitiatorLoggedInRequest : SmRequestBase
    {
        [DataMember]
        public string StorageSystem { get; set; }
        /// <summary>
        /// Initiator is a plain string; the wire order is Initiator, StorageSystem.
        /// </summary>
        [DataMember]
        public string Initiator { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class GetLUNInitiatorLoggedInResponse : SmResponseBase
    {
        public GetLUNInitiatorLoggedInResponse()
        {
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }

        /// <summary>
        /// Nullable, so a response can leave the answer unset, which is serialized as nil, instead
        /// of reading false as a plain bool would.
        /// </summary>
        [DataMember]
        public bool? IsLoggedIn { get; set; }
    }

    /// <summary>
    /// Like LunWriteRawRequest and SetDiskGuidRequest, it declares no members, so only what
    /// SmRequestBase defines is sent.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class LunReadRawRequest : SmRequestBase
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class LunReadRawResponse : SmResponseBase
    {
        public LunReadRawResponse()
        {
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class LunWriteRawRequest : SmRequestBase
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class LunWriteRawResponse : SmResponseBase
    {
        public LunWriteRawResponse()
        {
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SetDiskGuidRequest : SmRequestBase
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SetDiskGuidResponse : SmResponseBase
    {
        /// <summary>
        /// Result is again the only member, and SetDiskGuidRequest declares none, so this exchange
        /// sends only base members one way and Result back.
        /// </summary>
        public SetDiskGuidResponse()
        {
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }
    }

    /// <summary>
    /// Adds Disk to the cluster on Host, into ResourceGroup when one is named.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class AddClusterDiskRequest
    {
        /// <summary>
        /// It does not derive from SmRequestBase, so this request carries only Disk, Host and
        /// ResourceGroup, written in that alphabetical order.
        /// </summary>
        [DataMember]
        public Disk Disk { get; set; }

        [DataMember]
        public string Host { get; set; }

        /// <summary>
        /// It may stay null when no group is named; the serializer then writes it as nil.
        /// </summary>
        [DataMember]
        public string ResourceGroup { get; set; }
    }

    /// <summary>
    /// Path is the name of the cluster disk resource that was made.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class AddClusterDiskResponse
    {
        /// <summary>
        /// It holds only Path, with no Result and no base class, so this message carries no status
        /// of its own.
        /// </summary>
        [DataMember]
        public string Path { get; set; }
    }
}

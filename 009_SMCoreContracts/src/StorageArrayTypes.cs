/*
 * Wire types for a storage-array API: outputs and inputs for initiator groups, LUNs, LUN mapping,
 * logins and errors, all derived from baseDataType. Every class carries both XmlSerializer
 * attributes and a DataContract name equal to the class name, so one type serves both serializers.
 * Members are lower-case because the element names come straight from the property names.
 * XmlElement Order fixes the XML sequence, but DataMember has no Order, so the data-contract
 * serializer writes the members alphabetically after base-class members. The remaining classes
 * declare no members of their own.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// DataContract sets Name but no Namespace, so these contracts take the default namespace built
    /// from the CLR namespace, unlike the contracts elsewhere that declare an empty one.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "iGroupCreateOutputType")]
    public class iGroupCreateOutputType : baseDataType
    {
        /// <summary>
        /// With Form Unqualified and the root Namespace empty, the uuid element is written without
        /// a namespace.
        /// </summary>
        [DataMember]
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 0)]
        public string uuid { get; set; }

        /// <summary>
        /// XmlSerializer writes uuid and then initiatorsinfo, while the data-contract serializer
        /// writes initiatorsinfo and then uuid, because i sorts before u. XmlElement on a List with
        /// no XmlArray makes each item its own initiatorsinfo element, with no wrapper element.
        /// </summary>
        [DataMember]
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 1)]
        public List<initiatorInfoType> initiatorsinfo { get; set; }
    }

    /// <summary>
    /// DesignerCategory code only keeps design tools from treating the class as a designable
    /// component. It does not affect serialization.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "initiatorInfoType")]
    public class initiatorInfoType : baseDataType
    {
        [DataMember]
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 0)]
        public string igroup { get; set; }

        [DataMember]
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 1)]
        public string initiator { get; set; }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "iGroupRenameInputType")]
    public class iGroupRenameInputType : baseDataType
    {
        [DataMember]
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 0)]
        public string name { get; set; }

        /// <summary>
        /// Carries the current name and the new one. XML writes name before newname, and the
        /// alphabetical data-contract order happens to match, since a sorts before e.
        /// </summary>
        [DataMember]
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 1)]
        public string newname { get; set; }
    }

    /// <summary>
    /// The account travels as two plain string members. Nothing here transforms them, so they
    /// serialize as given.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "loginInfoType")]
    public class loginInfoType : baseDataType
    {
        [DataMember]
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 0)]
        public string username { get; set; }

        [DataMember]
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 1)]
        public string password { get; set; }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "lunInfoType")]
    public class lunInfoType : baseDataType
    {
        /// <summary>
        /// XML order is name, uuid, serial, size, igroups, adminstate, maxextentsize. Data-contract
        /// order is alphabetical: adminstate, igroups, maxextentsize, name, serial, size, uuid.
        /// </summary>
        [DataMember]
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 0)]
        public string name { get; set; }

        [DataMember]
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 1)]
        public string uuid { get; set; }

        [DataMember]
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 2)]
        public string serial { get; set; }

        /// <summary>
        /// A value type, so a size element missing from incoming data leaves the property at 0.
        /// </summary>
        [DataMember]
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 3)]
        public long size { get; set; }

        /// <summary>
        /// Flattened like initiatorsinfo: each group name becomes a separate igroups element.
        /// </summary>
        [DataMember]
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 4)]
        public List<string> igroups { get; set; }

        [DataMember]
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 5)]
        public lunAdminStateEnum adminstate { get; set; }

        [DataMember]
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 6)]
        public maxExtentSizeEnum maxextentsize { get; set; }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "lunMapOutputType")]
    public class lunMapOutputType : baseDataType
    {
        /// <summary>
        /// A value type, so an absent element leaves 0 after deserialization.
        /// </summary>
        [DataMember]
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 0)]
        public int mappedlunid { get; set; }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "lunUnmapInputType")]
    public class lunUnmapInputType : baseDataType
    {
        /// <summary>
        /// XML writes name and then igroup. Data-contract order reverses them, because igroup sorts
        /// first.
        /// </summary>
        [DataMember]
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 0)]
        public string name { get; set; }

        [DataMember]
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 1)]
        public string igroup { get; set; }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "uuidType")]
    public class uuidType : baseDataType
    {
        /// <summary>
        /// Wraps a single identifier string so that it can travel as a contract of its own.
        /// </summary>
        [DataMember]
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 0)]
        public string uuid { get; set; }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "errorType")]
    public class errorType : baseDataType
    {
        /// <summary>
        /// Both messages wrap their text in messageType, so a reader goes through errorMessage.text
        /// and causeMessage.text. Either level can be null when its element is absent.
        /// </summary>
        [DataMember]
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 0)]
        public messageType errorMessage { get; set; }

        [DataMember]
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 1)]
        public messageType causeMessage { get; set; }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "messageType")]
    public class messageType : baseDataType
    {
        [DataMember]
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 0)]
        public string text { get; set; }
    }

    /// <summary>
    /// This class and the ones after it only name contracts. They add no members, so each
    /// serializes as an element carrying only what baseDataType contributes.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "bulkItemErrorType")]
    public class bulkItemErrorType : baseDataType
    {
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "bulkResultBooleanType")]
    public class bulkResultBooleanType : baseDataType
    {
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "bulkResultType")]
    public class bulkResultType : baseDataType
    {
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "bulkType")]
    public class bulkType : baseDataType
    {
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "cgInfoType")]
    public class cgInfoType : baseDataType
    {
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "clusterDnsServerModifyInputType")]
    public class clusterDnsServerModifyInputType : baseDataType
    {
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "clusterDnsServerOutputType")]
    public class clusterDnsServerOutputType : baseDataType
    {
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "clusterMgmtInterfaceModifyInputType")]
    public class clusterMgmtInterfaceModifyInputType : baseDataType
    {
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "diskDetailsInfoType")]
    public class diskDetailsInfoType : baseDataType
    {
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "diskListInfoInputType")]
    public class diskListInfoInputType : baseDataType
    {
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "diskSmartInfoType")]
    public class diskSmartInfoType : baseDataType
    {
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "diskSmartListInfoInputType")]
    public class diskSmartListInfoInputType : baseDataType
    {
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "invalidParamType")]
    public class invalidParamType : baseDataType
    {
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "lunAlreadyMappedInfoType")]
    public class lunAlreadyMappedInfoType : baseDataType
    {
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "lunDeleteInputType")]
    public class lunDeleteInputType : baseDataType
    {
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "lunIdInUseInfoType")]
    public class lunIdInUseInfoType : baseDataType
    {
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "lunMapShowInputType")]
    public class lunMapShowInputType : baseDataType
    {
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "namesInputType")]
    public class namesInputType : baseDataType
    {
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "nodeInfoType")]
    public class nodeInfoType : baseDataType
    {
    }

    /// <summary>
    /// Because DataContract Name is given explicitly, renaming the class keeps the data-contract
    /// name pair but changes the XML root element name, which XmlRoot takes from the class name.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "pair")]
    public class pair : baseDataType
    {
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "resourceRenameInputType")]
    public class resourceRenameInputType : baseDataType
    {
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "sensorsInfoType")]
    public class sensorsInfoType : baseDataType
    {
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "statsShowInputType")]
    public class statsShowInputType : baseDataType
    {
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "storageSsdInfoType")]
    public class storageSsdInfoType : baseDataType
    {
    }

    /// <summary>
    /// This type stays usable in either serializer even with no members. A member added here needs
    /// both DataMember and an XmlElement with an Order to appear in both serializers, as the
    /// members of the other types do.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "systemServiceProcessorNetworkShowOutputType")]
    public class systemServiceProcessorNetworkShowOutputType : baseDataType
    {
    }
}

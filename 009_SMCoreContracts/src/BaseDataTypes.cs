using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace SMCoreContracts
{
    [Serializable]
    [XmlInclude(typeof(iGroupRenameInputType))]
    [XmlInclude(typeof(statsShowInputType))]
    [XmlInclude(typeof(systemServiceProcessorNetworkModifyInputType))]
    [XmlInclude(typeof(shelfConnectorInfoType))]
    [XmlInclude(typeof(shelfTempSensorInfoType))]
    [XmlInclude(typeof(bulkType))]
    [XmlInclude(typeof(iGroupCreateOutputType))]
    [XmlInclude(typeof(namesInputType))]
    [XmlInclude(typeof(storageSsdInfoType))]
    [XmlInclude(typeof(diskDetailsInfoType))]
    [XmlInclude(typeof(nodeDetailsInfoType))]
    [XmlInclude(typeof(emsEventType))]
    [XmlInclude(typeof(lunCreateInputType))]
    [XmlInclude(typeof(fcConnectorInfoType))]
    [XmlInclude(typeof(ethConnectorInfoType))]
    [XmlInclude(typeof(nodeConnectorInfoType))]
    [XmlInclude(typeof(clusterDnsServerOutputType))]
    [XmlInclude(typeof(lunInfoType))]
    [XmlInclude(typeof(diskListInfoInputType))]
    [XmlInclude(typeof(systemServiceProcessorNetworkShowOutputType))]
    [XmlInclude(typeof(sensorsInfoType))]
    [XmlInclude(typeof(diskSmartInfoType))]
    [XmlInclude(typeof(lunMapShowInputType))]
    [XmlInclude(typeof(uuidType))]
    [XmlInclude(typeof(invalidParamType))]
    [XmlInclude(typeof(lunUnmapInputType))]
    [XmlInclude(typeof(clusterMgmtInterfaceModifyInputType))]
    [XmlInclude(typeof(resourceRenameInputType))]
    [XmlInclude(typeof(cgInfoType))]
    [XmlInclude(typeof(lunDeleteInputType))]
    [XmlInclude(typeof(lunCreateOutputType))]
    [XmlInclude(typeof(iGroupModifyOsTypeOutputType))]
    [XmlInclude(typeof(clusterCreateInputType))]
    [XmlInclude(typeof(nameInputType))]
    [XmlInclude(typeof(statsShowHistInputType))]
    [XmlInclude(typeof(clusterNodeType))]
    [XmlInclude(typeof(fruInfoType))]
    [XmlInclude(typeof(containerType))]
    [XmlInclude(typeof(shelfPowerSupplyInfoType))]
    [XmlInclude(typeof(shelfVoltageSensorInfoType))]
    [XmlInclude(typeof(shelfEnvironShelfInfoType))]
    [XmlInclude(typeof(shelfDetailsInfoType))]
    [XmlInclude(typeof(nodeInfoType))]
    [XmlInclude(typeof(shelfCurrentSensorInfoType))]
    [XmlInclude(typeof(loginInfoType))]
    [XmlInclude(typeof(lunAlreadyMappedInfoType))]
    [XmlInclude(typeof(lunIdInUseInfoType))]
    [XmlInclude(typeof(lunMapOutputType))]
    [XmlInclude(typeof(diskSmartListInfoInputType))]
    [XmlInclude(typeof(lunMapInfoType))]
    [XmlInclude(typeof(iGroupModifyOsTypeInputType))]
    [XmlInclude(typeof(clusterDnsServerModifyInputType))]
    [XmlInclude(typeof(sasConnectorInfoType))]
    [XmlInclude(typeof(bulkResultType))]
    [XmlInclude(typeof(bulkResultBooleanType))]
    [XmlInclude(typeof(pair))]
    [XmlInclude(typeof(bulkItemErrorType))]
    [XmlInclude(typeof(iGroupRemoveOutputType))]
    [XmlInclude(typeof(statsCounterDataType))]
    [XmlInclude(typeof(statsInstanceValueType))]
    [XmlInclude(typeof(statsInstanceDataType))]
    [XmlInclude(typeof(statsObjectDataType))]
    [XmlInclude(typeof(statsShowOutputType))]
    [XmlInclude(typeof(infinibandConnectorInfoType))]
    [XmlInclude(typeof(replyStatusType))]
    [XmlInclude(typeof(responseContentType))]
    [XmlInclude(typeof(messageType))]
    [XmlInclude(typeof(errorType))]
    [XmlInclude(typeof(igroupInfoLunMapInfoType))]
    [XmlInclude(typeof(iGroupInfoType))]
    [XmlInclude(typeof(initiatorInfoType))]
    [XmlInclude(typeof(iGroupAddOutputType))]
    [XmlInclude(typeof(lunMappedInfoType))]
    [XmlInclude(typeof(lunMapInputType))]
    [XmlInclude(typeof(iGroupModifyInputType))]
    [XmlInclude(typeof(iGroupDeleteInputType))]
    [XmlInclude(typeof(lunResizeInputType))]
    [XmlInclude(typeof(ipProtocolInputType))]
    [XmlInclude(typeof(shelfLedActionModifyInputType))]
    [XmlInclude(typeof(sessionInfoType))]
    [XmlInclude(typeof(diskLedActionModifyInputType))]
    [XmlInclude(typeof(clusterTimezoneType))]
    [XmlInclude(typeof(clusterMgmtInterfaceOutputType))]
    [XmlInclude(typeof(systemServiceProcessorShowOutputType))]
    [XmlInclude(typeof(iGroupCreateInputType))]
    [XmlInclude(typeof(nameValueType))]
    [XmlInclude(typeof(bulkItemDataType))]
    [XmlInclude(typeof(bulkItemBooleanType))]
    [XmlInclude(typeof(simuContext))]
    [XmlInclude(typeof(contextType))]
    [GeneratedCode("System.Xml", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [DataContract(Name = "baseDataType")]
    public class baseDataType
    {
    }

    [Serializable]
    [XmlInclude(typeof(bulkItemBooleanType))]
    [GeneratedCode("System.Xml", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "bulkItemDataType")]
    public class bulkItemDataType : baseDataType
    {
        [DataMember]
        [XmlElement(Form = XmlSchemaForm.Unqualified, IsNullable = true, Order = 0)]
        public string id { get; set; }

        [DataMember]
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 1)]
        public object data { get; set; }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "bulkItemBooleanType")]
    public class bulkItemBooleanType : bulkItemDataType
    {
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [DataContract(Name = "number")]
    public abstract class number
    {
        protected number()
        {
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "lunMapInfoType")]
    public class lunMapInfoType : baseDataType
    {
        [DataMember]
        [XmlElement("igroup-name", Form = XmlSchemaForm.Unqualified, Order = 0)]
        public string igroupname { get; set; }

        [DataMember]
        [XmlElement("lun-name", Form = XmlSchemaForm.Unqualified, Order = 1)]
        public string lunname { get; set; }

        [DataMember]
        [XmlElement("lun-id", Form = XmlSchemaForm.Unqualified, Order = 2)]
        public int lunid { get; set; }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DataContract(Name = "iGroupModifyOsTypeInputType")]
    public class iGroupModifyOsTypeInputType : baseDataType
    {
        [DataMember]
        [XmlElement("names", Form = XmlSchemaForm.Unqualified, Order = 0)]
        public List<string> names { get; set; }

        [DataMember]
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 1)]
        public osTypeEnum ostype { get; set; }
    }
}

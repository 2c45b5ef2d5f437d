namespace SMCoreContracts {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Runtime.Serialization.DataContractAttribute(Name="nodeDetailsInfoType")]
    public class nodeDetailsInfoType : baseDataType {
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string name {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string uuid {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("product-id", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public string productid {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("vendor-id", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public string vendorid {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=4)]
        public string firmware {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=5)]
        public nodeModuleEnum module {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("node-state", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=6)]
        public nodeStateEnum nodestate {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("node-led-state", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=7)]
        public nodeLedStateEnum nodeledstate {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("shelf-list", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=8)]
        public System.Collections.Generic.List<string> shelflist {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("connector-information", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=9)]
        public nodeConnectorInfoType connectorinformation {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("power-on", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=10)]
        public bool poweron {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool poweronSpecified {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("sp-status", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=11)]
        public string spstatus {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("nv-battery-status", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=12)]
        public string nvbatterystatus {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("service-disk-status", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=13)]
        public string servicediskstatus {
            get;
            set;
        }
        
        public nodeDetailsInfoType() {
            this.connectorinformation = new nodeConnectorInfoType();
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Runtime.Serialization.DataContractAttribute(Name="nodeConnectorInfoType")]
    public class nodeConnectorInfoType : baseDataType {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("sas-connector-info", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public System.Collections.Generic.List<sasConnectorInfoType> sasconnectorinfo {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("eth-connector-info", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public System.Collections.Generic.List<ethConnectorInfoType> ethconnectorinfo {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("fc-connector-info", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public System.Collections.Generic.List<fcConnectorInfoType> fcconnectorinfo {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("infini-connector-info", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public System.Collections.Generic.List<infinibandConnectorInfoType> infiniconnectorinfo {
            get;
            set;
        }
        
        public nodeConnectorInfoType() {
            this.infiniconnectorinfo = new System.Collections.Generic.List<infinibandConnectorInfoType>();
            this.fcconnectorinfo = new System.Collections.Generic.List<fcConnectorInfoType>();
            this.ethconnectorinfo = new System.Collections.Generic.List<ethConnectorInfoType>();
            this.sasconnectorinfo = new System.Collections.Generic.List<sasConnectorInfoType>();
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Runtime.Serialization.DataContractAttribute(Name="sasConnectorInfoType")]
    public class sasConnectorInfoType : baseDataType {
        
        private System.Nullable<connectorStatusEnum> _connectedslotstatus;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("connector-type", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public connectorTypeEnum connectortype {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public connectorStatusEnum status {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("connected-slot-status", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public connectorStatusEnum connectedslotstatus {
            get {
                if ((this._connectedslotstatus.HasValue == true)) {
                    return this._connectedslotstatus.Value;
                }
                else {
                    return connectorStatusEnum.Up;
                }
            }
            set {
                this._connectedslotstatus = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool connectedslotstatusSpecified {
            get {
                return this._connectedslotstatus.HasValue;
            }
            set {
                if ((value == false)) {
                    this._connectedslotstatus = new System.Nullable<connectorStatusEnum>();
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("connected-slot", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public string connectedslot {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("cable-end-identifier", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=4)]
        public string cableendidentifier {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("cable-manufacturer", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=5)]
        public string cablemanufacturer {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("cable-part-no", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=6)]
        public string cablepartno {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("cable-serial-no", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=7)]
        public string cableserialno {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("cable-type", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=8)]
        public string cabletype {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("connector-no", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=9)]
        public int connectorno {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool connectornoSpecified {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("is-cable-connected", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=10)]
        public bool iscableconnected {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool iscableconnectedSpecified {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("is-connector-error", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=11)]
        public bool isconnectorerror {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool isconnectorerrorSpecified {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("swap-count", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=12)]
        public int swapcount {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool swapcountSpecified {
            get;
            set;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Runtime.Serialization.DataContractAttribute(Name="ethConnectorInfoType")]
    public class ethConnectorInfoType : baseDataType {
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("connector-type", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public connectorTypeEnum connectortype {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public connectorStatusEnum status {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("mac-address", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public string macaddress {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("ip-address", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public string ipaddress {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("cable-end-identifier", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=4)]
        public string cableendidentifier {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("cable-manufacturer", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=5)]
        public string cablemanufacturer {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("cable-part-no", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=6)]
        public string cablepartno {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("cable-serial-no", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=7)]
        public string cableserialno {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("cable-type", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=8)]
        public string cabletype {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("connector-no", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=9)]
        public int connectorno {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool connectornoSpecified {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("is-cable-connected", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=10)]
        public bool iscableconnected {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool iscableconnectedSpecified {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("is-connector-error", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=11)]
        public bool isconnectorerror {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool isconnectorerrorSpecified {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("swap-count", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=12)]
        public int swapcount {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool swapcountSpecified {
            get;
            set;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Runtime.Serialization.DataContractAttribute(Name="fcConnectorInfoType")]
    public class fcConnectorInfoType : baseDataType {
        
        private System.Nullable<fcPortTypeEnum> _fcporttype;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("connector-type", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public connectorTypeEnum connectortype {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public connectorStatusEnum status {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("fc-port-type", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public fcPortTypeEnum fcporttype {
            get {
                if ((this._fcporttype.HasValue == true)) {
                    return this._fcporttype.Value;
                }
                else {
                    return fcPortTypeEnum.N_port;
                }
            }
            set {
                this._fcporttype = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool fcporttypeSpecified {
            get {
                return this._fcporttype.HasValue;
            }
            set {
                if ((value == false)) {
                    this._fcporttype = new System.Nullable<fcPortTypeEnum>();
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("port-wwn", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public string portwwn {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("cable-end-identifier", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=4)]
        public string cableendidentifier {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("cable-manufacturer", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=5)]
        public string cablemanufacturer {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("cable-part-no", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=6)]
        public string cablepartno {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("cable-serial-no", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=7)]
        public string cableserialno {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("cable-type", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=8)]
        public string cabletype {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("connector-no", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=9)]
        public int connectorno {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool connectornoSpecified {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("is-cable-connected", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=10)]
        public bool iscableconnected {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool iscableconnectedSpecified {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("is-connector-error", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=11)]
        public bool isconnectorerror {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool isconnectorerrorSpecified {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("swap-count", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=12)]
        public int swapcount {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool swapcountSpecified {
            get;
            set;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Runtime.Serialization.DataContractAttribute(Name="infinibandConnectorInfoType")]
    public class infinibandConnectorInfoType : baseDataType {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("connector-type", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public connectorTypeEnum connectortype {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public connectorStatusEnum status {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("port-guid", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public string portguid {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("cable-end-identifier", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public string cableendidentifier {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("cable-manufacturer", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=4)]
        public string cablemanufacturer {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("cable-part-no", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=5)]
        public string cablepartno {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("cable-serial-no", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=6)]
        public string cableserialno {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("cable-type", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=7)]
        public string cabletype {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("connector-no", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=8)]
        public int connectorno {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool connectornoSpecified {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("is-cable-connected", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=9)]
        public bool iscableconnected {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool iscableconnectedSpecified {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("is-connector-error", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=10)]
        public bool isconnectorerror {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool isconnectorerrorSpecified {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("swap-count", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=11)]
        public int swapcount {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool swapcountSpecified {
            get;
            set;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Runtime.Serialization.DataContractAttribute(Name="emsEventType")]
    public class emsEventType : baseDataType {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public int version {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string name {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("seq-num", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public int seqnum {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public string number {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=4)]
        public emsEventSeverityEnum severity {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=5)]
        public long timestamp {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=6)]
        public string description {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=7)]
        public string param0 {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=8)]
        public string param1 {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=9)]
        public string param2 {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=10)]
        public string param3 {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=11)]
        public string param4 {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("corrective-action", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=12)]
        public string correctiveaction {
            get;
            set;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Runtime.Serialization.DataContractAttribute(Name="lunCreateInputType")]
    public class lunCreateInputType : baseDataType {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string name {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string size {
            get;
            set;
        }
    }
}

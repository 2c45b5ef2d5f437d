namespace SMCoreContracts {
    using System.Xml.Serialization;
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Runtime.Serialization.DataContractAttribute(Name ="shelfDetailsInfoType")]
    public class shelfDetailsInfoType : baseDataType {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        [DataMember]
        public string name {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("shelf-uid", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        [DataMember]
        public string shelfuid {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("product-id", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        [DataMember]
        public string productid {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("vendor-id", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        [DataMember]
        public string vendorid {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=4)]
        [DataMember]
        public string channel {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("firmware-A", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=5)]
        [DataMember]
        public string firmwareA {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("firmware-B", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=6)]
        [DataMember]
        public string firmwareB {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("module-a", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=7)]
        [DataMember]
        public shelfModuleEnum modulea {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("module-a-state", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=8)]
        [DataMember]
        public shelfModuleStateEnum moduleastate {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("module-b", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=9)]
        [DataMember]
        public shelfModuleEnum moduleb {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("module-b-state", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=10)]
        [DataMember]
        public shelfModuleStateEnum modulebstate {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("shelf-state", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=11)]
        [DataMember]
        public shelfStateEnum shelfstate {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("shelf-led-state", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=12)]
        [DataMember]
        public shelfLedStateEnum shelfledstate {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("led-action", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=13)]
        [DataMember]
        public shelfLedActionEnum ledaction {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("shelf-power-on", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=14)]
        [DataMember]
        public bool shelfpoweron {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("bay-list", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=15)]
        [DataMember]
        public System.Collections.Generic.List<string> baylist {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("connector-information", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=16)]
        [DataMember]
        public shelfConnectorInfoType connectorinformation {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("shelf-environment", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=17)]
        [DataMember]
        public shelfEnvironShelfInfoType shelfenvironment {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("module-type", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=18)]
        [DataMember]
        public string moduletype {
            get;
            set;
        }
        
        public shelfDetailsInfoType() {
            this.shelfenvironment = new shelfEnvironShelfInfoType();
            this.connectorinformation = new shelfConnectorInfoType();
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Runtime.Serialization.DataContractAttribute(Name ="shelfConnectorInfoType")]
    public class shelfConnectorInfoType : baseDataType {
        
        [System.Xml.Serialization.XmlElementAttribute("connector-info", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        [DataMember]
        public System.Collections.Generic.List<sasConnectorInfoType> connectorinfo {
            get;
            set;
        }
        
        public shelfConnectorInfoType() {
            this.connectorinfo = new System.Collections.Generic.List<sasConnectorInfoType>();
        }
    }
}

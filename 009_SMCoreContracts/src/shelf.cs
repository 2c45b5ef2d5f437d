namespace SMCoreContracts {
    using System.Xml.Serialization;
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Runtime.Serialization.DataContractAttribute(Name ="shelfPowerSupplyInfoType")]
    public class shelfPowerSupplyInfoType : baseDataType {
        
        [System.Xml.Serialization.XmlElementAttribute("is-auto-power-reset-enabled", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        [DataMember]
        public bool isautopowerresetenabled {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [DataMember]
        public bool isautopowerresetenabledSpecified {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("is-power-reset-capable", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        [DataMember]
        public bool ispowerresetcapable {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [DataMember]
        public bool ispowerresetcapableSpecified {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("power-supply-element-number", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        [DataMember]
        public int powersupplyelementnumber {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [DataMember]
        public bool powersupplyelementnumberSpecified {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("power-supply-firmware-revision", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        [DataMember]
        public string powersupplyfirmwarerevision {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("power-supply-is-error", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=4)]
        [DataMember]
        public bool powersupplyiserror {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [DataMember]
        public bool powersupplyiserrorSpecified {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("power-supply-part-no", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=5)]
        [DataMember]
        public string powersupplypartno {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("power-supply-serial-no", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=6)]
        [DataMember]
        public string powersupplyserialno {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("power-supply-swap-count", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=7)]
        [DataMember]
        public int powersupplyswapcount {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [DataMember]
        public bool powersupplyswapcountSpecified {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("power-supply-type", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=8)]
        [DataMember]
        public string powersupplytype {
            get;
            set;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Runtime.Serialization.DataContractAttribute(Name ="shelfVoltageSensorInfoType")]
    public class shelfVoltageSensorInfoType : baseDataType {
        
        [System.Xml.Serialization.XmlElementAttribute("sensor-condition", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        [DataMember]
        public string sensorcondition {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("voltage-sensor-no", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        [DataMember]
        public int voltagesensorno {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [DataMember]
        public bool voltagesensornoSpecified {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("is-sensor-error", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        [DataMember]
        public bool issensorerror {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [DataMember]
        public bool issensorerrorSpecified {
            get;
            set;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Runtime.Serialization.DataContractAttribute(Name ="shelfEnvironShelfInfoType")]
    public class shelfEnvironShelfInfoType : baseDataType {
        
        [System.Xml.Serialization.XmlElementAttribute("voltage-sensor-list", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        [DataMember]
        public System.Collections.Generic.List<shelfVoltageSensorInfoType> voltagesensorlist {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("temp-sensor-list", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        [DataMember]
        public System.Collections.Generic.List<shelfTempSensorInfoType> tempsensorlist {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("power-supply-list", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        [DataMember]
        public System.Collections.Generic.List<shelfPowerSupplyInfoType> powersupplylist {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("current-sensor-list", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        [DataMember]
        public System.Collections.Generic.List<shelfCurrentSensorInfoType> currentsensorlist {
            get;
            set;
        }
        
        public shelfEnvironShelfInfoType() {
            this.currentsensorlist = new System.Collections.Generic.List<shelfCurrentSensorInfoType>();
            this.powersupplylist = new System.Collections.Generic.List<shelfPowerSupplyInfoType>();
            this.tempsensorlist = new System.Collections.Generic.List<shelfTempSensorInfoType>();
            this.voltagesensorlist = new System.Collections.Generic.List<shelfVoltageSensorInfoType>();
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Runtime.Serialization.DataContractAttribute(Name ="shelfTempSensorInfoType")]
    public class shelfTempSensorInfoType : baseDataType {
        
        [System.Xml.Serialization.XmlElementAttribute("temp-sensor-current-condition", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        [DataMember]
        public string tempsensorcurrentcondition {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("temp-sensor-element-no", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        [DataMember]
        public int tempsensorelementno {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [DataMember]
        public bool tempsensorelementnoSpecified {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("temp-sensor-is-error", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        [DataMember]
        public bool tempsensoriserror {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [DataMember]
        public bool tempsensoriserrorSpecified {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("temp-sensor-state", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        [DataMember]
        public string tempsensorstate {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("temp-sensor-current-temperature", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=4)]
        [DataMember]
        public int tempsensorcurrenttemperature {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [DataMember]
        public bool tempsensorcurrenttemperatureSpecified {
            get;
            set;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Runtime.Serialization.DataContractAttribute(Name ="shelfCurrentSensorInfoType")]
    public class shelfCurrentSensorInfoType : baseDataType {
        
        [System.Xml.Serialization.XmlElementAttribute("current-sensor-no", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        [DataMember]
        public int currentsensorno {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [DataMember]
        public bool currentsensornoSpecified {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("is-sensor-error", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        [DataMember]
        public bool issensorerror {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [DataMember]
        public bool issensorerrorSpecified {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("sensor-condition", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        [DataMember]
        public string sensorcondition {
            get;
            set;
        }
    }
}

namespace SMCoreContracts {
    using System.Xml.Serialization;
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Runtime.Serialization.DataContractAttribute(Name ="fruInfoType")]
    public class fruInfoType : baseDataType {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        [DataMember]
        public string name {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("serial-no", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        [DataMember]
        public string serialno {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("part-no", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        [DataMember]
        public string partno {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        [DataMember]
        public string revision {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=4)]
        [DataMember]
        public string uuid {
            get;
            set;
        }
    }
}

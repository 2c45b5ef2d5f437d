namespace SMCoreContracts {
    using System.Xml.Serialization;
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Runtime.Serialization.DataContractAttribute(Name ="clusterNodeType")]
    public class clusterNodeType : baseDataType {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        [DataMember]
        public string serialnum {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("os-version", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        [DataMember]
        public string osversion {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("cluster-name", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        [DataMember]
        public string clustername {
            get;
            set;
        }
    }
}

namespace SMCoreContracts {
    using System.Xml.Serialization;
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Runtime.Serialization.DataContractAttribute(Name ="statsShowHistInputType")]
    public class statsShowHistInputType : baseDataType {
        
        [System.Xml.Serialization.XmlElementAttribute("begin-time", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        [DataMember]
        public long begintime {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("end-time", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        [DataMember]
        public long endtime {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        [DataMember]
        public bool raw {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [DataMember]
        public bool rawSpecified {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        [DataMember]
        public string @object {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=4)]
        [DataMember]
        public int interval {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [DataMember]
        public bool intervalSpecified {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("instances", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=5)]
        [DataMember]
        public System.Collections.Generic.List<string> instances {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("counters", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=6)]
        [DataMember]
        public System.Collections.Generic.List<string> counters {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=7)]
        [DataMember]
        public string scope {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("sort-by-counter", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=8)]
        [DataMember]
        public string sortbycounter {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("sort-order", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=9)]
        [DataMember]
        public string sortorder {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=10)]
        [DataMember]
        public int top {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [DataMember]
        public bool topSpecified {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=11)]
        [DataMember]
        public int bottom {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [DataMember]
        public bool bottomSpecified {
            get;
            set;
        }
    }
}

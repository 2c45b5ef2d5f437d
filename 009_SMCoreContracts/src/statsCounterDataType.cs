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

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.33440")]
    [Serializable]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DebuggerStepThrough]
    [DataContract(Name = "statsCounterDataType")]
    public class statsCounterDataType : baseDataType
    {
        private string counternameField;

        private List<number> countervalueField;

        private string stringvalueField;

        public statsCounterDataType()
        {
            this.countervalueField = new List<number>();
        }

        /// <remarks/>
        [XmlElement("counter-name", Form = XmlSchemaForm.Unqualified, Order = 0)]
        [DataMember]
        public string countername
        {
            get
            {
                return this.counternameField;
            }
            set
            {
                this.counternameField = value;
            }
        }

        /// <remarks/>
        [XmlElement("counter-value", Form = XmlSchemaForm.Unqualified, Order = 1)]
        [DataMember]
        public List<number> countervalue
        {
            get { return this.countervalueField; }
            set { this.countervalueField = value; }
        }

        /// <remarks/>
        [XmlElement("string-value", Form = XmlSchemaForm.Unqualified, Order = 2)]
        [DataMember]
        public string stringvalue
        {
            get
            {
                return this.stringvalueField;
            }
            set
            {
                this.stringvalueField = value;
            }
        }
    }
}

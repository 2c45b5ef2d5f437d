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
    [DataContract(Name = "statsInstanceValueType")]
    public class statsInstanceValueType : baseDataType
    {
        private List<statsCounterDataType> countervaluesField;

        private long timestampField;

        public statsInstanceValueType()
        {
            this.countervaluesField = new List<statsCounterDataType>();
        }

        /// <remarks/>
        [XmlElement("counter-values", Form = XmlSchemaForm.Unqualified, Order = 0)]
        [DataMember]
        public List<statsCounterDataType> countervalues
        {
            get { return this.countervaluesField; }
            set { this.countervaluesField = value; }
        }

        /// <remarks/>
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 1)]
        [DataMember]
        public long timestamp
        {
            get
            {
                return this.timestampField;
            }
            set
            {
                this.timestampField = value;
            }
        }
    }
}

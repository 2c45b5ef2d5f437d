using System;
using System.CodeDom.Compiler;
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
    [DataContract(Name = "diskLedActionModifyInputType")]
    public class diskLedActionModifyInputType : baseDataType
    {
        private string diskuidField;

        private int timeField;

        private bool timeFieldSpecified;

        private diskLedActionEnum actionField;

        public diskLedActionModifyInputType()
        {
        }

        /// <remarks/>
        [XmlElement("disk-uid", Form = XmlSchemaForm.Unqualified, Order = 0)]
        [DataMember]
        public string diskuid
        {
            get
            {
                return this.diskuidField;
            }
            set
            {
                this.diskuidField = value;
            }
        }

        /// <remarks/>
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 1)]
        [DataMember]
        public int time
        {
            get
            {
                return this.timeField;
            }
            set
            {
                this.timeField = value;
            }
        }

        /// <remarks/>
        [XmlIgnore]
        [DataMember]
        public bool timeSpecified
        {
            get
            {
                return this.timeFieldSpecified;
            }
            set
            {
                this.timeFieldSpecified = value;
            }
        }

        /// <remarks/>
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 2)]
        [DataMember]
        public diskLedActionEnum action
        {
            get
            {
                return this.actionField;
            }
            set
            {
                this.actionField = value;
            }
        }
    }
}

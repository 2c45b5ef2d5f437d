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
    [DataContract(Name = "lunMapInputType")]
    public class lunMapInputType : baseDataType
    {
        private string nameField;

        private string igroupField;

        private int lunidField;

        private bool lunidFieldSpecified;
        /// <remarks/>
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 0)]
        [DataMember]
        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        /// <remarks/>
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 1)]
        [DataMember]
        public string igroup
        {
            get
            {
                return this.igroupField;
            }
            set
            {
                this.igroupField = value;
            }
        }

        /// <remarks/>
        [XmlElement("lun-id", Form = XmlSchemaForm.Unqualified, Order = 2)]
        [DataMember]
        public int lunid
        {
            get
            {
                return this.lunidField;
            }
            set
            {
                this.lunidField = value;
            }
        }

        /// <remarks/>
        [XmlIgnore]
        [DataMember]
        public bool lunidSpecified
        {
            get
            {
                return this.lunidFieldSpecified;
            }
            set
            {
                this.lunidFieldSpecified = value;
            }
        }
    }
}

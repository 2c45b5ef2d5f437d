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
    [DataContract(Name = "iGroupDeleteInputType")]
    public class iGroupDeleteInputType : baseDataType
    {
        private string nameField;

        private Nullable<bool> forceField;

        private bool forceFieldSpecified;

        public iGroupDeleteInputType()
        {
        }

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
        [XmlElement(Form = XmlSchemaForm.Unqualified, IsNullable = true, Order = 1)]
        [DataMember]
        public Nullable<bool> force
        {
            get
            {
                return this.forceField;
            }
            set
            {
                this.forceField = value;
            }
        }

        /// <remarks/>
        [XmlIgnore]
        [DataMember]
        public bool forceSpecified
        {
            get
            {
                return this.forceFieldSpecified;
            }
            set
            {
                this.forceFieldSpecified = value;
            }
        }
    }
}

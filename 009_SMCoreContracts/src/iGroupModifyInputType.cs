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
    [DataContract(Name = "iGroupModifyInputType")]
    public class iGroupModifyInputType : baseDataType
    {
        private string nameField;

        private List<string> initiatorsField;

        public iGroupModifyInputType()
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
        [XmlElement("initiators", Form = XmlSchemaForm.Unqualified, Order = 1)]
        [DataMember]
        public List<string> initiators
        {
            get { return this.initiatorsField; }
            set { this.initiatorsField = value; }
        }
    }
}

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
    [DataContract(Name = "statsShowOutputType")]
    public class statsShowOutputType : baseDataType
    {

        private statsObjectDataType countervalueField;

        public statsShowOutputType()
        {
            this.countervalueField = new statsObjectDataType();
        }

        /// <remarks/>
        [XmlElement("counter-value", Form = XmlSchemaForm.Unqualified, Order = 0)]
        [DataMember]
        public statsObjectDataType countervalue
        {
            get
            {
                return this.countervalueField;
            }
            set
            {
                this.countervalueField = value;
            }
        }
    }
}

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
    [DataContract(Name = "statsInstanceDataType")]
    public class statsInstanceDataType : baseDataType
    {
        private string instancenameField;

        private List<statsInstanceValueType> instancevaluesField;

        public statsInstanceDataType()
        {
            this.instancevaluesField = new List<statsInstanceValueType>();
        }

        /// <remarks/>
        [XmlElement("instance-name", Form = XmlSchemaForm.Unqualified, Order = 0)]
        [DataMember]
        public string instancename
        {
            get
            {
                return this.instancenameField;
            }
            set
            {
                this.instancenameField = value;
            }
        }

        /// <remarks/>
        [XmlElement("instance-values", Form = XmlSchemaForm.Unqualified, Order = 1)]
        [DataMember]
        public List<statsInstanceValueType> instancevalues
        {
            get { return this.instancevaluesField; }
            set { this.instancevaluesField = value; }
        }
    }
}

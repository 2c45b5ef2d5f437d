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
    [DataContract(Name = "statsObjectDataType")]
    public class statsObjectDataType : baseDataType
    {
        private string objectnameField;

        private string cmsessionidField;

        private List<statsInstanceDataType> objectvalueField;

        public statsObjectDataType()
        {
            this.objectvalueField = new List<statsInstanceDataType>();
        }

        /// <remarks/>
        [XmlElement("object-name", Form = XmlSchemaForm.Unqualified, Order = 0)]
        [DataMember]
        public string objectname
        {
            get
            {
                return this.objectnameField;
            }
            set
            {
                this.objectnameField = value;
            }
        }

        /// <remarks/>
        [XmlElement("cm-sessionid", Form = XmlSchemaForm.Unqualified, Order = 1)]
        [DataMember]
        public string cmsessionid
        {
            get
            {
                return this.cmsessionidField;
            }
            set
            {
                this.cmsessionidField = value;
            }
        }

        /// <remarks/>
        [XmlElement("object-value", Form = XmlSchemaForm.Unqualified, Order = 2)]
        [DataMember]
        public List<statsInstanceDataType> objectvalue
        {
            get { return this.objectvalueField; }
            set { this.objectvalueField = value; }
        }
    }
}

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
    [DataContract(Name = "igroupInfoLunMapInfoType")]
    public class igroupInfoLunMapInfoType : baseDataType
    {
        private string igroupnameField;

        private string lunnameField;

        private int lunidField;

        /// <remarks/>
        [XmlElement("igroup-name", Form = XmlSchemaForm.Unqualified, Order = 0)]
        [DataMember]
        public string igroupname
        {
            get
            {
                return this.igroupnameField;
            }
            set
            {
                this.igroupnameField = value;
            }
        }

        /// <remarks/>
        [XmlElement("lun-name", Form = XmlSchemaForm.Unqualified, Order = 1)]
        [DataMember]
        public string lunname
        {
            get
            {
                return this.lunnameField;
            }
            set
            {
                this.lunnameField = value;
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
    }
}

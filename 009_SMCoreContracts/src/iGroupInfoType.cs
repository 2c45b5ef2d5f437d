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
    [DataContract(Name = "iGroupInfoType")]
    public class iGroupInfoType : baseDataType
    {
        private string uuidField;

        private string nameField;

        private osTypeEnum ostypeField;

        private List<string> initiatorsField;

        private List<igroupInfoLunMapInfoType> lunmapsField;


        public iGroupInfoType()
        {
            this.lunmapsField = new List<igroupInfoLunMapInfoType>();
        }
        /// <remarks/>
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 0)]
        [DataMember]
        public string uuid
        {
            get
            {
                return this.uuidField;
            }
            set
            {
                this.uuidField = value;
            }
        }

        /// <remarks/>
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 1)]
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
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 2)]
        [DataMember]
        public osTypeEnum ostype
        {
            get
            {
                return this.ostypeField;
            }
            set
            {
                this.ostypeField = value;
            }
        }

        /// <remarks/>
        [XmlElement("initiators", Form = XmlSchemaForm.Unqualified, Order = 3)]
        [DataMember]
        public List<string> initiators
        {
            get { return this.initiatorsField; }
            set { this.initiatorsField = value; }
        }

        /// <remarks/>
        [XmlElement("lun-maps", Form = XmlSchemaForm.Unqualified, Order = 4)]
        [DataMember]
        public List<igroupInfoLunMapInfoType> lunmaps
        {
            get { return this.lunmapsField; }
            set { this.lunmapsField = value; }
        }
    }
}

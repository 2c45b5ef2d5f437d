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
    [DataContract(Name = "iGroupAddOutputType")]
    public class iGroupAddOutputType : baseDataType
    {

        private List<initiatorInfoType> initiatorsinfoField;

        private iGroupInfoType igroupinfoField;

        private string igroupmappedField;

        private string lunmappedField;

        public iGroupAddOutputType()
        {
            this.igroupinfoField = new iGroupInfoType();
            this.initiatorsinfoField = new List<initiatorInfoType>();
        }

        /// <remarks/>
        [XmlElement("initiators-info", Form = XmlSchemaForm.Unqualified, Order = 0)]
        [DataMember]
        public List<initiatorInfoType> initiatorsinfo
        {
            get { return this.initiatorsinfoField; }
            set { this.initiatorsinfoField = value; }
        }

        /// <remarks/>
        [XmlElement("igroup-info", Form = XmlSchemaForm.Unqualified, Order = 1)]
        [DataMember]
        public iGroupInfoType igroupinfo
        {
            get
            {
                return this.igroupinfoField;
            }
            set
            {
                this.igroupinfoField = value;
            }
        }

        /// <remarks/>
        [XmlElement("igroup-mapped", Form = XmlSchemaForm.Unqualified, Order = 2)]
        [DataMember]
        public string igroupmapped
        {
            get
            {
                return this.igroupmappedField;
            }
            set
            {
                this.igroupmappedField = value;
            }
        }

        /// <remarks/>
        [XmlElement("lun-mapped", Form = XmlSchemaForm.Unqualified, Order = 3)]
        [DataMember]
        public string lunmapped
        {
            get
            {
                return this.lunmappedField;
            }
            set
            {
                this.lunmappedField = value;
            }
        }
    }
}

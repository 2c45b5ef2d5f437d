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
    [DataContract(Name = "iGroupRemoveOutputType")]
    public class iGroupRemoveOutputType : baseDataType
    {
        private List<initiatorInfoType> initiatorsinfoField;

        private iGroupInfoType igroupinfoField;

        public iGroupRemoveOutputType()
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
    }
}

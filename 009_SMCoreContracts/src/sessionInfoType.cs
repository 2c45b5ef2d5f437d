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
    [DataContract(Name = "sessionInfoType")]
    public class sessionInfoType : baseDataType
    {
        private string usernameField;

        private long lastaccesstimeField;
        /// <remarks/>
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 0)]
        [DataMember]
        public string username
        {
            get
            {
                return this.usernameField;
            }
            set
            {
                this.usernameField = value;
            }
        }

        /// <remarks/>
        [XmlElement("last-access-time", Form = XmlSchemaForm.Unqualified, Order = 1)]
        [DataMember]
        public long lastaccesstime
        {
            get
            {
                return this.lastaccesstimeField;
            }
            set
            {
                this.lastaccesstimeField = value;
            }
        }
    }
}

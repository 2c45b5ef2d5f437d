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
    [DataContract(Name = "ipProtocolInputType")]
    public class ipProtocolInputType : baseDataType
    {
        private ipProtocolEnum? _protocol;

        /// <remarks/>
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 0)]
        [DataMember]
        public ipProtocolEnum protocol
        {
            get
            {
                if (this._protocol.HasValue)
                {
                    return this._protocol.Value;
                }
                else
                {
                    return ipProtocolEnum.IPv4;
                }
            }
            set
            {
                this._protocol = value;
            }
        }

        /// <remarks/>
        [XmlIgnore]
        [DataMember]
        public bool protocolSpecified
        {
            get
            {
                return this._protocol.HasValue;
            }
            set
            {
                if ((value == false))
                {
                    this._protocol = new Nullable<ipProtocolEnum>();
                }
            }
        }
    }
}

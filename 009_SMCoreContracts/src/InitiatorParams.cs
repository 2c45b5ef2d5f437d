namespace SMCoreContracts
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public partial class InitiatorParams
    {

        private HostInitiatorPorts[] initiatorParamField;

        private string lunPathField;

        private string storageSystemNameField;

        private string lunSerialNoField;

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order = 0)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public HostInitiatorPorts[] InitiatorParam
        {
            get
            {
                return this.initiatorParamField;
            }
            set
            {
                this.initiatorParamField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public string LunPath
        {
            get
            {
                return this.lunPathField;
            }
            set
            {
                this.lunPathField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public string StorageSystemName
        {
            get
            {
                return this.storageSystemNameField;
            }
            set
            {
                this.storageSystemNameField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 3)]
        public string LunSerialNo
        {
            get
            {
                return this.lunSerialNoField;
            }
            set
            {
                this.lunSerialNoField = value;
            }
        }
    }
}

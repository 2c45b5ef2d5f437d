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
    [DataContract(Name = "systemServiceProcessorNetworkModifyInputType")]
    public class systemServiceProcessorNetworkModifyInputType : baseDataType
    {
        private string ipaddressField;

        private string netmaskField;

        private string gatewayField;

        private bool dhcpenableField;

        private bool dhcpenableFieldSpecified;

        private string ipv6addressField;

        private string ipv6addressprefixField;

        private string ipv6gatewayaddressField;

        private bool ipv6routeraddressenableField;

        private bool ipv6routeraddressenableFieldSpecified;


        /// <remarks/>
        [XmlElement("ip-address", Form = XmlSchemaForm.Unqualified, Order = 0)]
        [DataMember]
        public string ipaddress
        {
            get
            {
                return this.ipaddressField;
            }
            set
            {
                this.ipaddressField = value;
            }
        }

        /// <remarks/>
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 1)]
        [DataMember]
        public string netmask
        {
            get
            {
                return this.netmaskField;
            }
            set
            {
                this.netmaskField = value;
            }
        }

        /// <remarks/>
        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 2)]
        [DataMember]
        public string gateway
        {
            get
            {
                return this.gatewayField;
            }
            set
            {
                this.gatewayField = value;
            }
        }

        /// <remarks/>
        [XmlElement("dhcp-enable", Form = XmlSchemaForm.Unqualified, Order = 3)]
        [DataMember]
        public bool dhcpenable
        {
            get
            {
                return this.dhcpenableField;
            }
            set
            {
                this.dhcpenableField = value;
            }
        }

        /// <remarks/>
        [XmlIgnore]
        [DataMember]
        public bool dhcpenableSpecified
        {
            get
            {
                return this.dhcpenableFieldSpecified;
            }
            set
            {
                this.dhcpenableFieldSpecified = value;
            }
        }

        /// <remarks/>
        [XmlElement("ipv6-address", Form = XmlSchemaForm.Unqualified, Order = 4)]
        [DataMember]
        public string ipv6address
        {
            get
            {
                return this.ipv6addressField;
            }
            set
            {
                this.ipv6addressField = value;
            }
        }

        /// <remarks/>
        [XmlElement("ipv6-address-prefix", Form = XmlSchemaForm.Unqualified, Order = 5)]
        [DataMember]
        public string ipv6addressprefix
        {
            get
            {
                return this.ipv6addressprefixField;
            }
            set
            {
                this.ipv6addressprefixField = value;
            }
        }

        /// <remarks/>
        [XmlElement("ipv6-gateway-address", Form = XmlSchemaForm.Unqualified, Order = 6)]
        [DataMember]
        public string ipv6gatewayaddress
        {
            get
            {
                return this.ipv6gatewayaddressField;
            }
            set
            {
                this.ipv6gatewayaddressField = value;
            }
        }

        /// <remarks/>
        [XmlElement("ipv6-router-address-enable", Form = XmlSchemaForm.Unqualified, Order = 7)]
        [DataMember]
        public bool ipv6routeraddressenable
        {
            get
            {
                return this.ipv6routeraddressenableField;
            }
            set
            {
                this.ipv6routeraddressenableField = value;
            }
        }

        /// <remarks/>
        [XmlIgnore]
        [DataMember]
        public bool ipv6routeraddressenableSpecified
        {
            get
            {
                return this.ipv6routeraddressenableFieldSpecified;
            }
            set
            {
                this.ipv6routeraddressenableFieldSpecified = value;
            }
        }
    }
}

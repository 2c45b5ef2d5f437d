using System;
#region Common Includes
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using SMCoreContracts;
#endregion Common Includes

namespace SMCoreContracts
{
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType]
    [GeneratedCode("svcutil", "3.0.4506.2152")]
    public class InterfaceInfo
    {
        private string interfaceNameField;

        private VersionInfo versionField;

        private string[] uRLForInterfaceField;

        private string[] uRLForWSDLField;


        public override System.String ToString()
        {
            char[] trimComma = new char[] { ',' };

            string interfaceURLStr = String.Empty;
            if (this.URLForInterface != null)
            {
                foreach (string interfaceURL in this.URLForInterface)
                {
                    interfaceURLStr += interfaceURL + ",";
                }

                interfaceURLStr = interfaceURLStr.TrimEnd(trimComma);
            }

            string wsdlStr = String.Empty;
            if (this.URLForWSDL != null)
            {
                foreach (string wsdl in this.URLForWSDL)
                {
                    wsdlStr += wsdl + ",";
                }

                wsdlStr = wsdlStr.TrimEnd(trimComma);
            }
            return System.String.Format("InterfaceName: {0}\nVersion: {1}\nURLForInterface: {2}\nURLForWSDL: {3}\n", this.InterfaceName, (this.Version != null ? this.Version.ToString() : String.Empty), interfaceURLStr, wsdlStr);
        }

        [XmlElement(Order = 0)]
        public string InterfaceName
        {
            get
            {
                return this.interfaceNameField;
            }
            set
            {
                this.interfaceNameField = value;
            }
        }

        [XmlElement(IsNullable = true, Order = 1)]
        public VersionInfo Version
        {
            get
            {
                return this.versionField;
            }
            set
            {
                this.versionField = value;
            }
        }

        [XmlElement("URLForInterface", Order = 2)]
        public string[] URLForInterface
        {
            get
            {
                return this.uRLForInterfaceField;
            }
            set
            {
                this.uRLForInterfaceField = value;
            }
        }

        [XmlElement("URLForWSDL", Order = 3)]
        public string[] URLForWSDL
        {
            get
            {
                return this.uRLForWSDLField;
            }
            set
            {
                this.uRLForWSDLField = value;
            }
        }
    }
}

/*
 * Defines the classes XmlSerializer maps a configuration fragment onto: a root with an
 * EnableStandAloneCommand text value and one SMSIntegrationConfiguration element, which holds an
 * SMSCmdLetConfiguration with a timeout in minutes and a command key. Each property is a plain get
 * and set over a private field, with no validation.
 */
using System;
using System.Xml.Serialization;


namespace SnapDrive.Client.PSModule
{
    /// <summary>
    /// AnonymousType = true keeps this type from being emitted as a named schema type. The
    /// Unqualified form on the members means child elements are written without a namespace prefix.
    /// </summary>
    [Serializable]
    [XmlTypeAttribute(AnonymousType = true)]
    public class SnapDriveConfiguration
    {

        private string enableStandAloneCommandField;

        /// <summary>
        /// Holds the single SMSIntegrationConfiguration child element. The property is named Items,
        /// but the XML element name comes from its attribute.
        /// </summary>
        private SMSIntegrationConfiguration itemsField;

        /// <summary>
        /// Stored as a string, so a value such as "true" arrives as text and any conversion is left
        /// to whoever reads it.
        /// </summary>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string EnableStandAloneCommand
        {
            get
            {
                return this.enableStandAloneCommandField;
            }
            set
            {
                this.enableStandAloneCommandField = value;
            }
        }

        /// <summary>
        /// Renaming the Items property leaves the XML unchanged, but changing this element string
        /// changes which element is read.
        /// </summary>
        [XmlElementAttribute("SMSIntegrationConfiguration", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SMSIntegrationConfiguration Items
        {
            get
            {
                return this.itemsField;
            }
            set
            {
                this.itemsField = value;
            }
        }

    }

    [Serializable]
    [XmlTypeAttribute(AnonymousType = true)]
    public class SMSIntegrationConfiguration
    {

        private SMSCmdLetConfiguration sMSCmdLetConfigurationField;

        [XmlElementAttribute("SMSCmdLetConfiguration", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SMSCmdLetConfiguration SMSCmdLetConfiguration
        {
            get
            {
                return this.sMSCmdLetConfigurationField;
            }
            set
            {
                this.sMSCmdLetConfigurationField = value;
            }
        }
    }

    
    [Serializable]
    [XmlTypeAttribute(AnonymousType = true)]
    public class SMSCmdLetConfiguration
    {

        private string keyField;

        /// <summary>
        /// Timeout in minutes as read from XML; if the element is absent, this stays at the int
        /// default of 0.
        /// </summary>
        private int sMWebCallTimeOutMinuteField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int SMWebCallTimeOutMinute
        {
            get
            {
                return this.sMWebCallTimeOutMinuteField;
            }
            set
            {
                this.sMWebCallTimeOutMinuteField = value;
            }
        }

        /// <summary>
        /// Maps to an element named CommandKey, while its backing field is keyField.
        /// </summary>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string CommandKey
        {
            get
            {
                return this.keyField;
            }
            set
            {
                this.keyField = value;
            }
        }
    }   
    
}

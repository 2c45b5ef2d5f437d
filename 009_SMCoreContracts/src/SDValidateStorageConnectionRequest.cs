/*
 * Carries the storage connection settings to be checked. The private field is the only data
 * member, so the property never appears in serialized form.
 */
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [DataContract]
     public class SDValidateStorageConnectionRequest : SmRequestBase
    {
        [DataMember]
        private SDConfigurationStorageConnectionSetting[] settingsToValidate;

        public SDConfigurationStorageConnectionSetting[] SettingsToValidate
        {
            get { return this.settingsToValidate; }
            set { this.settingsToValidate = value; }
        }

        /// <summary>
        /// Both constructors store exactly what they are given, and the parameterless one leaves
        /// the list null.
        /// </summary>
        public SDValidateStorageConnectionRequest()
            : base()
        {
            this.SettingsToValidate = null; 
        }

        public SDValidateStorageConnectionRequest(SDConfigurationStorageConnectionSetting[] settingsToValidate)
            : base()
        {
            this.SettingsToValidate = settingsToValidate; 
        }
    }
}

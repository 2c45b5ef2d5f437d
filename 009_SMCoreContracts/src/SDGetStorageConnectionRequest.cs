/*
 * Asks for stored storage connection settings, either all of them or a chosen list. Each
 * constructor sets the flag and the list together.
 */
using System.Runtime.Serialization;
using System;

namespace SMCoreContracts
{
    /// <summary>
    /// Contract class for storing information to be used for getting StorageConnection settings
    /// (GetSDStorageConnection operations).  
    /// </summary>
    [DataContract]
    [Serializable]
    public class SDGetStorageConnectionRequest : SmRequestBase
    {
        /// <summary>
        /// The field and the property both carry DataMember, so each value is serialized twice
        /// under different names.
        /// </summary>
        [DataMember]
        private SDConfigurationStorageConnectionSetting[] settingsToGetField;

        [DataMember]
        private bool getAllSettingsField;

        [DataMember]
        public SDConfigurationStorageConnectionSetting[] SettingsToGet
        {
            get { return this.settingsToGetField; }
            set { this.settingsToGetField = value; }
        }

        [DataMember]
        public bool GetAllSettings
        {
            get { return this.getAllSettingsField; }
            set { this.getAllSettingsField = value; }
        }

        /// <summary>
        /// Reading a request skips constructors, so an omitted getAllSettings member arrives false,
        /// not true as set here. The all-settings case goes with an empty list, not a null one.
        /// </summary>
        public SDGetStorageConnectionRequest()
        {
            this.SettingsToGet = new SDConfigurationStorageConnectionSetting[0];
            this.GetAllSettings = true;
        }

        public SDGetStorageConnectionRequest(SDConfigurationStorageConnectionSetting[] settingsToGet)
        {
            this.SettingsToGet = settingsToGet;
            this.GetAllSettings = false; 
        }
    } // end class SDGetStorageConnectionRequest
} // end namespace SMCoreContracts

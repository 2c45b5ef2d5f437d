/*
 * Asks for storage connection settings to be removed, either all of them or a listed subset,
 * alongside a hostOnly flag and a nullable forwarding flag. The parameterless constructor selects
 * remove-all with a null list; the other names the settings and turns remove-all off.
 */
using System.Runtime.Serialization;
using System;

namespace SMCoreContracts
{
    /// <summary>
    /// Contract class for storing information to be used for removing StorageConnection settings
    /// (RemoveSDStorageConnection operations).  
    /// </summary>
    [DataContract]
    [Serializable]
    public class SDRemoveStorageConnectionRequest : SmRequestBase
    {
        /// <summary>
        /// Only these public fields and the two data-member properties below go on the wire.
        /// HostOnly and IsForwardRequest are plain properties that reach the same values through
        /// the hostOnly and isForwardRequest fields.
        /// </summary>
        [DataMember]
        public SDConfigurationStorageConnectionSetting[] settingsToRemove;

        [DataMember]
        public bool removeAllSettings;

        [DataMember]
        public bool hostOnly;

        [DataMember]
        public bool? isForwardRequest;


        [DataMember]
        public SDConfigurationStorageConnectionSetting[] SettingsToRemove
        {
            get
            {
                return this.settingsToRemove;
            }
            set
            {
                this.settingsToRemove = value;
            }
        }

        [DataMember]
        public bool RemoveAllSettings
        {
            get
            {
                return this.removeAllSettings;
            }
            set
            {
                this.removeAllSettings = value;
            }
        }

        public bool HostOnly
        {
            get
            {
                return this.hostOnly;
            }
            set
            {
                this.hostOnly = value;
            }
        }

        public bool? IsForwardRequest
        {
            set {}
            get { return this.isForwardRequest; }
        }

        /// <summary>
        /// Neither constructor sets hostOnly, so it stays false. A received request skips
        /// constructors, so its members take only the values sent or their defaults.
        /// </summary>
        public SDRemoveStorageConnectionRequest()
        {
            this.SettingsToRemove = null;
            this.RemoveAllSettings = true;
            this.IsForwardRequest = false;
        }

        public SDRemoveStorageConnectionRequest(SDConfigurationStorageConnectionSetting[] settingsToRemove)
        {
            this.SettingsToRemove = settingsToRemove;
            this.RemoveAllSettings = false;
            this.IsForwardRequest = false;
        } // end SDRemoveStorageConnectionRequest()
    } // end class SDRemoveStorageConnectionRequest
} // end namespace SMCoreContracts

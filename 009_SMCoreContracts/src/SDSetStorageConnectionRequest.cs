/*
 * Carries storage connection settings to be saved, given as an array or as a single setting
 * wrapped into a one-element array, with nullable flags for forwarding, validation and cluster
 * synchronization. The wire form comes from the public fields only, since none of the properties
 * is a data member.
 */
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// Contract class for storing information to be used for setting StorageConnection settings
    /// (SetSDStorageConnection operations).
    /// </summary>
    [DataContract]
    public class SDSetStorageConnectionRequest : SmRequestBase
    {
        [DataMember]
        public SDConfigurationStorageConnectionSetting[] settingsToSave;

        /// <summary>
        /// A plain bool, so it is false unless set; the three flags below are nullable and can
        /// arrive unset.
        /// </summary>
        [DataMember]
        public bool hostOnly;

        [DataMember]
        public bool? isForwardRequest;

        /// <summary>
        /// Null means the sender gave no choice. Only the parameterless constructor sets this to
        /// true; the other two leave it null.
        /// </summary>
        [DataMember]
        public bool? isValidateStorageConnection;

        /// <summary>
        /// True if the request is from SDMServiceCluster
        /// </summary>
        [DataMember]
        public bool? isClusterSyncRequest;

        public SDConfigurationStorageConnectionSetting[] SettingsToSave
        {
            get { return this.settingsToSave; }
            set { this.settingsToSave = value; }
        }

        public bool HostOnly
        {
            get { return this.hostOnly; }
            set { this.hostOnly = value; }
        }

        public bool? IsForwardRequest
        {
            set { }
            get { return this.isForwardRequest; }
        }

        public bool? IsValidateStorageConnection
        {
            get { return this.isValidateStorageConnection; }
            set { this.isValidateStorageConnection = value; }
        }

        public bool? IsClusterSyncRequest
        {
            get { return this.isClusterSyncRequest; }
            set { this.isClusterSyncRequest = value; }
        }

        public SDSetStorageConnectionRequest()
            : base()
        {
            this.IsForwardRequest = false;
            isValidateStorageConnection = true;
        } // end SDSetStorageConnetionRequest()

        public SDSetStorageConnectionRequest(SDConfigurationStorageConnectionSetting[] storageConnectionSettings)
        {
            this.SettingsToSave = storageConnectionSettings;
            this.IsForwardRequest = false;
        } // end SDSetStorageConnetionRequest()

        /// <summary>
        /// Wraps the single setting in a new array so that SettingsToSave is an array. A null
        /// argument yields an array holding one null element rather than a null array.
        /// </summary>
        public SDSetStorageConnectionRequest(SDConfigurationStorageConnectionSetting storageConnectionSetting)
        {
            this.SettingsToSave = new SDConfigurationStorageConnectionSetting[] { storageConnectionSetting };
            this.IsForwardRequest = false;
        } // end SDSetStorageConnetionRequest()
    } // end class SDSetStorageConnectionRequest
} // end namespace SMCoreContracts

/*
 * Returns the outcome of a remove request and the settings it removed.
 */
using System.Runtime.Serialization;
using System;

namespace SMCoreContracts
{
    [DataContract]
    [Serializable]
    public class SDRemoveStorageConnectionResponse : SmResponseBase
    {
        /// <summary>
        /// result is public and settingsRemoved is private, but both fields are data members, and
        /// so are the Result and SettingsRemoved properties, so each value is serialized under two
        /// names.
        /// </summary>
        [DataMember]
        public SDMessage result;

        [DataMember]
        private SDConfigurationSettingResult[] settingsRemoved;


        [DataMember]
        public SDMessage Result
        {
            get
            {
                return this.result;
            }

            set
            {
                this.result = value;
            }
        }

        [DataMember]
        public SDConfigurationSettingResult[] SettingsRemoved
        {
            get
            {
                return this.settingsRemoved;
            }
            set
            {
                this.settingsRemoved = value;
            }
        }

        /// <summary>
        /// Assigns the fields directly instead of going through the properties. The effect is the
        /// same, because the accessors only read and write these fields.
        /// </summary>
        public SDRemoveStorageConnectionResponse() : base()
        {
            this.result = null;
            this.settingsRemoved = null; 
        } // end SDRemoveStorageConnectionResponse()

        public SDRemoveStorageConnectionResponse(SDMessage result, SDConfigurationSettingResult[] settingsRemoved)
            : base()
        {
            this.result = result;
            this.settingsRemoved = settingsRemoved; 
        } // end SDRemoveStorageConnectionResponse()
    } // end class SDRemoveStorageConnectionResponse
} // end namespace SMCoreContracts

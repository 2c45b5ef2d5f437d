/*
 * Returns the outcome of a get request and the settings retrieved, each as an
 * SDConfigurationSettingResult.
 */
using System.Runtime.Serialization;
using System;

namespace SMCoreContracts
{
    [DataContract]
    [Serializable]
    public class SDGetStorageConnectionResponse : SmResponseBase
    {
        /// <summary>
        /// These public fields and the properties below are all data members, so result and Result
        /// travel as separate, case-distinct entries carrying the same value.
        /// </summary>
        [DataMember]
        public SDMessage result;

        [DataMember]
        public SDConfigurationSettingResult[] settingsRetrieved;

        [DataMember]
        public SDMessage Result
        {
            get { return this.result; }
            set { this.result = value; }
        }

        [DataMember]
        public SDConfigurationSettingResult[] SettingsRetrieved
        {
            get { return this.settingsRetrieved; }
            set { this.settingsRetrieved = value; }
        }

        /// <summary>
        /// Starts with neither a result nor settings; callers fill both.
        /// </summary>
        public SDGetStorageConnectionResponse()
        {
            this.Result = null;
            this.SettingsRetrieved = null;
        }

        public SDGetStorageConnectionResponse(SDMessage result, SDConfigurationSettingResult[] settingsRetrieved)
        {
            this.Result = result;
            this.SettingsRetrieved = settingsRetrieved;
        }
    } // end class SDGetStorageConnectionResponse
} // end namespace SMCoreContracts

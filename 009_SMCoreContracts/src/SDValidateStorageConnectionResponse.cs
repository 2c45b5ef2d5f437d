/*
 * Returns an overall validation message and an array of SDValidatingSettingResult entries, each of
 * which also reports whether a setting or its name exists in configuration.
 */
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [DataContract]
    public class SDValidateStorageConnectionResponse : SmResponseBase
    {
        /// <summary>
        /// Only these private fields are data members; the properties just expose them and are not
        /// serialized themselves.
        /// </summary>
        [DataMember]
        private SDMessage result;

        [DataMember]
        private SDValidatingSettingResult[] settingsValidated;


        public SDMessage Result
        {
            get { return this.result; }
            set { this.result = value; }
        }

        public SDValidatingSettingResult[] SettingsValidated
        {
            get { return this.settingsValidated; }
            set { this.settingsValidated = value; }
        }

        /// <summary>
        /// Starts empty; the parameterized constructor stores both values as given.
        /// </summary>
        public SDValidateStorageConnectionResponse() : base()
        {
            this.Result = null;
            this.SettingsValidated = null;
        }

        public SDValidateStorageConnectionResponse(SDMessage result, SDValidatingSettingResult[] settingsValidated)
            : base()
        {
            this.Result = result;
            this.SettingsValidated = settingsValidated;
        } // end SDValidateStorageConnectionResponse()
    } // end class SDValidateStorageConnectionResponse
} // end namespace SMCoreContracts

/*
 * Returns the outcome of a save request and the settings saved. Only the public fields are data
 * members, so their lowercase names are the serialized names.
 */
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [DataContract]
    public class SDSetStorageConnectionResponse : SmResponseBase
    {
        [DataMember]
        public SDMessage result;

        [DataMember]
        public SDConfigurationSettingResult[] settingsSaved;

        public SDMessage Result
        {
            get { return this.result; }
            set { this.result = value; }
        }

        public SDConfigurationSettingResult[] SettingsSaved
        {
            get { return this.settingsSaved; }
            set { this.settingsSaved = value; }
        }

        /// <summary>
        /// Leaves both result and settingsSaved null.
        /// </summary>
        public SDSetStorageConnectionResponse()
        {
        }

        /// <summary>
        /// Stores the arguments as given; the array reference is kept, not copied.
        /// </summary>
        public SDSetStorageConnectionResponse(SDMessage result, SDConfigurationSettingResult[] settingsSaved)
            : base()
        {
            this.Result = result;
            this.SettingsSaved = settingsSaved;
        }
    }
}

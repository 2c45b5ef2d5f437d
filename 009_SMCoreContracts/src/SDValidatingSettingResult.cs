/*
 * Extends the per-setting result with two existence checks: whether the setting's full details
 * already appear in configuration, and whether just its name does. Both constructors pass the
 * message and setting to the base constructor before setting the flags.
 */
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// Information being returned after a SetStorageConnection Configuration command succeeds.
    /// </summary>
    [DataContract]
    public class SDValidatingSettingResult : SDConfigurationSettingResult
    {
        /// <summary>
        /// Serialized under the field name settingExistsField, which the
        /// SettingDetailsExistInConfiguration property exposes. The names differ, which matters if
        /// either is renamed.
        /// </summary>
        [DataMember]
        private bool settingExistsField;

        [DataMember]
        private bool settingNameExistsField;

        public bool SettingDetailsExistInConfiguration
        {
            get { return this.settingExistsField; }
            set { this.settingExistsField = value; }
        }

        public bool SettingNameExistsInConfiguration
        {
            get { return this.settingNameExistsField; }
            set { this.settingNameExistsField = value; }
        }

        /// <summary>
        /// Passes nulls to the base, giving an empty result with both flags false.
        /// </summary>
        public SDValidatingSettingResult()
            : base(null, null)
        {
            this.SettingDetailsExistInConfiguration = false;
            this.SettingNameExistsInConfiguration = false;
        } // end SDValidatingSettingResult()

        public SDValidatingSettingResult(SDMessage result, SDConfigurationStorageConnectionSetting storageConnectionSetting, bool settingExists, bool settingNameExists)
            : base(result, storageConnectionSetting)
        {
            this.SettingDetailsExistInConfiguration = settingExists;
            this.SettingNameExistsInConfiguration = settingNameExists;
        } // end SDValidatingSettingResult()
    } // end class SDValidatingSettingResult
} // end namespace SMCoreContracts

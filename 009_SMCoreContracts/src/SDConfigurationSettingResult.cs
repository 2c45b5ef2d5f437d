/*
 * Pairs one storage connection setting with the message describing its outcome. Arrays of it fill
 * the get, set and remove responses, and the validation result extends it.
 */
using System.Runtime.Serialization;
using System;

namespace SMCoreContracts
{
    /// <summary>
    /// Information being returned after a SetStorageConnection Configuration command succeeds.
    /// </summary>
    [DataContract]
    [Serializable]
    public class SDConfigurationSettingResult
    {
        /// <summary>
        /// Both this field and the StorageConnectionSetting property carry DataMember, so the
        /// serializer writes the value twice under two member names. Renaming either changes the
        /// contract.
        /// </summary>
        [DataMember]
        private SDConfigurationStorageConnectionSetting storageConnectionField;

        [DataMember]
        private SDMessage resultField;

        [DataMember]
        public SDConfigurationStorageConnectionSetting StorageConnectionSetting
        {
            get
            {
                return this.storageConnectionField;
            }
            set
            {
                this.storageConnectionField = value;
            }
        }

        [DataMember]
        public SDMessage Result
        {
            get
            {
                return this.resultField;
            }
            set
            {
                this.resultField = value;
            }
        }

        public SDConfigurationSettingResult()
        {
        }

        /// <summary>
        /// The arguments come message first, then setting, which is the reverse of the property
        /// order.
        /// </summary>
        public SDConfigurationSettingResult(SDMessage result, SDConfigurationStorageConnectionSetting storageConnectionSetting)
        {
            this.Result = result;
            this.StorageConnectionSetting = storageConnectionSetting;
        }
    }
}

/*
 * Holds the connection details for a configuration storage location: the shared storage connection
 * setting plus credentials, a network resource, an encryption type number and a default-setting
 * flag. Marking the setting as default clears the inherited Name. ToString picks its label from
 * that flag first, then from Name.
 */
using System;
using System.Text;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [Serializable()]
    [DataContract]
    public class SDConfigurationStorageConnectionSetting : SDStorageConnectionSetting
    {
        [DataMember()]
        private string passwordField;
        [DataMember()]
        private string userNameField;
        [DataMember()]
        private bool defaultSettingField;
        [DataMember()]
        private SDNetworkResourceId networkResourceIdField;
        [DataMember()]
        private int encryptionTypeField;

        [DataMember()]
        public string Password
        {
            get
            {
                return this.passwordField;
            }
            set
            {
                this.passwordField = value;
            }
        }

        [DataMember()]
        public string UserName
        {
            get
            {
                return this.userNameField;
            }
            set
            {
                this.userNameField = value;
            }
        }

        [DataMember()]
        public bool DefaultSetting
        {
            get
            {
                return this.defaultSettingField;
            }
            set
            {
                // Turning the flag on wipes the inherited Name, so a default setting carries no
                // name of its own; setting it to false leaves Name unchanged.
                if (value == true)
                    this.Name = System.String.Empty;
                this.defaultSettingField = value;
            }
        }

        [DataMember()]
        public int EncryptionType
        {
            get
            {
                return this.encryptionTypeField;
            }
            set
            {
                this.encryptionTypeField = value;
            }
        }

        [DataMember()]
        public SDNetworkResourceId NetworkResourceId
        {
            get
            {
                return this.networkResourceIdField;
            }
            set
            {
                this.networkResourceIdField = value;
            }
        }

        /// <summary>
        /// Starts as a non-default setting with an empty, non-null password. Name keeps whatever
        /// the base class gives it, because assigning false to DefaultSetting does not clear it.
        /// </summary>
        public SDConfigurationStorageConnectionSetting()
        {
            DefaultSetting = false;
            Password = System.String.Empty;
        }

        public override string ToString()
        {
            StringBuilder connSettingDesc = new StringBuilder();
            // The label is chosen in order: the default flag wins even if Name is set, then a
            // non-empty Name, and otherwise a fixed placeholder. For example, DefaultSetting false
            // with Name null gives "Unknown name".
            if (this.DefaultSetting == true)
                connSettingDesc.AppendFormat("{0}", "Default Setting");
            else if (!String.IsNullOrEmpty(this.Name))
                connSettingDesc.AppendFormat(this.Name);
            else
                connSettingDesc.AppendFormat("{0}", "Unknown name");
            return connSettingDesc.ToString();
        }
    }
}

using System;
using System.Security;
using System.Text;
using SnapDrive.Pelnetia.Common.Infrastructure;
using System.Management.Automation;
using System.Runtime.InteropServices;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Common.Configuration
{
    /// <summary>
    /// Represents a storage system object that can be configured for SDW.
    /// Stores the settings for storage system
    /// </summary>
    public class SettingStorageConnection : ConfigSettingBase, IEquatable<SettingStorageConnection>
    {
        /// <summary>
        /// All public properties read and write through this contract object, so it must be set
        /// before any of them are used.
        /// </summary>
        private SMCoreContracts.SDConfigurationStorageConnectionSetting _mData;
        /// <summary>
        /// Every constructor except the one taking a contract seeds the credential with this name,
        /// because the UserName and Password setters below read the existing Credential.
        /// </summary>
        private readonly string defaultUserName = "admin";

        /// <summary>
        /// Gets or sets the STORAGE_SYSTEM name where underlying set of settings are kept in SDW configuration.
        /// </summary>
        public string StorageSystemName
        {
            get { return _mData.Name; }
            set { _mData.Name = value; }
        }

        /// <summary>
        /// Gets or sets the user name to use for user authentication to the STORAGE_SYSTEM.
        /// </summary>
        public string UserName
        {
            // Throws when the contract has no Credential, which can happen with the constructor
            // that wraps a client setting.
            get { return _mData.Credential.UserName; }
            // PSCredential is immutable, so changing one half builds a new credential that keeps
            // the other half.
            set { _mData.Credential = new PSCredential(value, _mData.Credential.Password); }
        }

        /// <summary>
        /// Gets or sets the password credential to use for user authentication to the STORAGE_SYSTEM.
        /// </summary>
        public SecureString Password
        {
            get { return _mData.Credential.Password; }
            set { _mData.Credential = new PSCredential(_mData.Credential.UserName, value); }
        }

        /// <summary>
        /// Gets or sets the user credential to use for user authentication to the STORAGE_SYSTEM.
        /// </summary>
        public PSCredential Credential
        {
            get { return _mData.Credential; }
            set { _mData.Credential = value; }
        }

        /// <summary>
        /// Gets or sets the port number to use for user authentication to the STORAGE_SYSTEM.
        /// </summary>
        public ushort Port
        {
            get { return _mData.Port; }
            set { _mData.Port = value; }
        }

        /// <summary>
        /// Gets or sets the Protocol/Transport type that the STORAGE_SYSTEM expects to use for its management channel.
        /// </summary>
        public SMCoreContracts.ConnectProtocol Protocol
        {
            get { return _mData.Protocol; }
            set { _mData.Protocol = value; }
        }

        /// <summary>
        /// Gets or sets the tiemout value to use for operations pertaining to this STORAGE_SYSTEM.
        /// </summary>
        public Int32 Timeout
        {
            get { return _mData.Timeout; }
            set { _mData.Timeout = value; }
        }

        /// <summary>
        /// Gets or sets the boolean value to provide Default STORAGE_SYSTEM connection setting.
        /// </summary>
        public bool DefaultSetting
        {
            get { return _mData.DefaultSetting ; }
            set { _mData.DefaultSetting = value; }
        }

        public SMCoreContracts.SDNetworkResourceId NetworkResourceId
        {
            get { return _mData.NetworkResourceId; }
            set { _mData.NetworkResourceId = value; }
        }
        
        /// <summary>
        /// Gets Data 
        /// </summary>
        public SMCoreContracts.SDConfigurationStorageConnectionSetting Data { get => _mData; set => _mData = value; }
        public SnapDriveMode SdwMode { get; set; }
        public SMCoreContracts.SmRequestBase RequestBase { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public SettingStorageConnection()
        {
            // The credential must exist before InitializeStorageConnection, which sets Password
            // and UserName through the setters that read it.
            Data = new SMCoreContracts.SDConfigurationStorageConnectionSetting();
            Data.Credential = new PSCredential(defaultUserName, new SecureString());
            
            InitializeStorageConnection(
                                    String.Empty,
                                    defaultUserName,
                                    new SecureString(),
                                    (ushort)0,
                                    SMCoreContracts.ConnectProtocol.Https,
                                    0, 0, null, null,
                                    SnapDriveMode.VolumeBackup, null);
        }

        /// <summary>
        /// Overload of Parameterized constructor 
        /// </summary>
        /// <param name="nameStorageSystem"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="port"></param>
        /// <param name="transportType"></param>
        /// <param name="timeout"></param>
        public SettingStorageConnection(
            String nameStorageServer,
            String userName,
            SecureString password,
            UInt16 port,
            SMCoreContracts.ConnectProtocol transportType,
            int timeout)
        {
            Data = new SMCoreContracts.SDConfigurationStorageConnectionSetting();
            Data.Credential = new PSCredential(defaultUserName, new SecureString());

            InitializeStorageConnection(
                                    nameStorageServer, userName, password, port,
                                    transportType, timeout, 0, null, null,
                                    SnapDriveMode.VolumeBackup, null);
        }
        /// <summary>
        /// Overload of Parameterized constructor 
        /// </summary>
        /// <param name="nameStorageSystem"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="port"></param>
        /// <param name="transportType"></param>
        /// <param name="timeout"></param>
        public SettingStorageConnection(
            String nameStorageServer,
            String userName,
            SecureString password,
            UInt16 port,
            SMCoreContracts.ConnectProtocol transportType,
            int timeout,
            SnapDriveMode snapDriveMode,
            SMCoreContracts.SmRequestBase smRequestBase)
        {
            Data = new SMCoreContracts.SDConfigurationStorageConnectionSetting();
            Data.Credential = new PSCredential(defaultUserName, new SecureString());

            InitializeStorageConnection(
                                    nameStorageServer, userName, password, port,
                                    transportType, timeout, 0, null, null,snapDriveMode,
                                    smRequestBase);
        }

        public SettingStorageConnection(
            bool defaultSetting,
            String userName,
            SecureString password,
            UInt16 port,
            SMCoreContracts.ConnectProtocol transportType,
            int timeout)
        {
            Data = new SMCoreContracts.SDConfigurationStorageConnectionSetting();
            Data.Credential = new PSCredential(defaultUserName, new SecureString());

            // Set before initialization so the chosen flag is in place when the name is assigned.
            DefaultSetting = defaultSetting;

            InitializeStorageConnection(
                                    ((true == defaultSetting) ? "Default Setting" : String.Empty),
                                    userName, password, port,
                                    transportType, timeout, 0, null, null,
                                    SnapDriveMode.VolumeBackup, null);
        }

        /// <summary>
        /// Overload of Parameterized constructor 
        /// </summary>
        /// <param name="nameStorageSystem"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="port"></param>
        /// <param name="transportType"></param>
        /// <param name="timeout"></param>
        public SettingStorageConnection(
            String nameStorageServer,
            String userName,
            SecureString password,
            int port,
            int transportType,
            int timeout)
        {
            Data = new SMCoreContracts.SDConfigurationStorageConnectionSetting();
            Data.Credential = new PSCredential(defaultUserName, new SecureString());

            // The casts do not check range: a port of 70000 wraps to 4464, and an undefined
            // protocol number is kept as is.
            var newPort = (UInt16)port;
            var newTransportType = (SMCoreContracts.ConnectProtocol)transportType;
            var newTimeout = timeout;
            InitializeStorageConnection(
                                    nameStorageServer, userName, password, newPort,
                                    newTransportType, newTimeout, 0, null, null,
                                    SnapDriveMode.VolumeBackup, null);
        }

        /// <summary>
        /// Constructor to use when retrieving Settings from the PELNETIA.
        /// </summary>
        /// <param name="clientSetting"></param>
        public SettingStorageConnection(
            SMCoreContracts.SDConfigurationStorageConnectionSetting clientSetting)
        {
            // Uses the given contract as is, with no default credential, so Credential may be null
            // and UserName or Password can then throw.
            Data = clientSetting;
        }

        /// <summary>
        /// Equality looks only at the storage system name, compared ignoring case; two settings
        /// that both lack a name are equal whatever their other fields.
        /// </summary>
        public bool Equals(SettingStorageConnection other)
        {
            var otherSettingStorageConnection = other;

            if(otherSettingStorageConnection == null)
                {
                    return false;
                }

            if((!string.IsNullOrEmpty(this.StorageSystemName)) && (!string.IsNullOrEmpty(other.StorageSystemName)))
            {
                 return (0 == string.Compare(StorageSystemName, other.StorageSystemName, true));

            }
            if(string.IsNullOrEmpty(this.StorageSystemName) && string.IsNullOrEmpty(other.StorageSystemName))
            {
                 return true;
            }
            return false;
        }

        public override bool Equals(Object obj)
        {
            // A null argument is passed to the base comparison.
            if (obj == null) return base.Equals(obj);

            var thisSetStorConnection = obj as SettingStorageConnection;
            if (thisSetStorConnection == null) return false;
            else return Equals(thisSetStorConnection);
        }

        public override int GetHashCode()
        {
            // Constant hash code keeps hashing consistent with the case-insensitive name equality,
            // at the cost of every instance landing in the same bucket.
            return 0;
        }

        /// <summary>
        /// Initializes the initial Settings and record creation details.
        /// </summary>
        /// <param name="nameStorageSystem"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="port"></param>
        /// <param name="transportType"></param>
        /// <param name="timeout"></param>
        internal void InitializeStorageConnection(
            String nameStorageServer, 
            String userName,
            SecureString password, 
            UInt16 port,
            SMCoreContracts.ConnectProtocol transportType,
            int timeout,
            int position,
            IConfigSettingPath settingsPath,
            Exception lastError,
            SnapDriveMode snapDriveMode,
            SMCoreContracts.SmRequestBase smRequestBase)
        {
            
            StorageSystemName = nameStorageServer;
            // Password is assigned before UserName so each setter rebuilds the credential from the
            // other half already in place.
            Password = password;
            Port = port;
            Protocol = transportType;
            UserName = userName;
            Timeout = timeout;
            
            SettingPath = settingsPath;
            LastError = lastError;

            SdwMode = snapDriveMode;
            RequestBase = smRequestBase;
            
        }

        /// <summary>
        /// Checks if the setting are still valid for the settings API
        /// </summary>
        /// <param name="description"></param>
        /// <returns></returns>
        public override bool IsValid(out string description)
        {
            // Checks run in order name, user name, port, and only the first failure is reported.
            description = string.Empty;
            var errNoPort = string.Empty;

            if (String.IsNullOrEmpty(StorageSystemName))
            {
                description = SDResources.SETTINGS_INVALIDSET_186;
            }
            else if (String.IsNullOrEmpty(UserName))
            {
                description = SDResources.SETTINGS_INVALIDEMP_188;
            }
            else if (!(Port > 0))
            {
                description = SDResources.SETTINGS_INVALIDPOR_189;
            }
            if (!string.IsNullOrEmpty(description)) return false;
            return true;
        }

        /// <summary>
        /// Checks if the setting are still valid for the IO path.
        /// </summary>
        /// <param name="description"></param>
        /// <returns></returns>
        internal bool IsValidForIo(out string description)
        {
            description = string.Empty;
            var errorPath = string.Empty;
            var errorFromIsValid = string.Empty;

            // The path is checked first, so the setting's own fields are validated only once a
            // valid path exists.
            if (null == SettingPath)
            {
                description = SDResources.SETTINGS_UNDEFINEDO_192;
            }
            else if (!SettingPath.IsValid(out errorPath))
            {
                description = String.Format(SDResources.SETTINGS_INVALIDCON_193,
                    SettingPath.ToString(), errorPath);
            }
            else if (!IsValid(out errorFromIsValid))
            {
                description = String.Format(SDResources.SETTINGS_INVALIDSET_194,
                    errorFromIsValid);
            }

            if (!string.IsNullOrEmpty(description)) return false;

            return true;
        }

        internal override bool SetId(string settingId)
        {
            // A null or empty id is refused and leaves the current name unchanged.
            if (String.IsNullOrEmpty(settingId))
            {
                return false;
            }
            StorageSystemName = settingId;
            return true;
        }

        internal override String GetId()
        {
            return StorageSystemName;
        }

        /// <summary>
        /// Does a deep comparison of the settings and checks if they are the same.
        /// </summary>
        /// <param name="settingToMatch"></param>
        /// <returns></returns>
        public bool IsSettingsMatch(SMCoreContracts.SDConfigurationStorageConnectionSetting settingToMatch)
        {
            // Storage system name is not compared; only protocol, port, timeout, user name
            // ignoring case and password ignoring nothing.
            if ((null == settingToMatch) || (null == Data))
            {
                return false;
            }

            if (settingToMatch.Protocol != Protocol)
            {
                return false;
            }

            if (settingToMatch.Port != Port)
            {
                return false;
            }

            if (settingToMatch.Timeout != Timeout)
            {
                return false;
            }

            if (0 != string.Compare(settingToMatch.Credential.UserName, UserName, true))
            {
                return false;
            }
            var srcPasswd = string.Empty;
            // The two start different so that a failure while reading either password makes the
            // settings not match.
            var destPasswd = "1";
            try
            {
                var destBstr = Marshal.SecureStringToBSTR(settingToMatch.Credential.Password);
                destPasswd = Marshal.PtrToStringBSTR(destBstr);
                // The unmanaged copy is zeroed and freed right after conversion, though the
                // managed string copy remains.
                Marshal.ZeroFreeBSTR(destBstr); 
                
                var srcBstr = Marshal.SecureStringToBSTR(Password);
                srcPasswd = Marshal.PtrToStringBSTR(srcBstr);
                Marshal.ZeroFreeBSTR(srcBstr); 
            }
            catch
            { 
                
            }
            if (0 != string.Compare(srcPasswd, destPasswd, false))
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Does a deep comparison of the settings and checks if they are the same.
        /// </summary>
        /// <param name="settingToMatch"></param>
        /// <returns></returns>
        internal bool IsSettingsMatch(SettingStorageConnectionAppCfg settingToMatch)
        {
            if((null == settingToMatch) || ( null == Data))
            {
                return false;
            }

            if(settingToMatch.Protocol != Protocol)
            {
                return false;
            } 

            if(settingToMatch.Port != Port)
            {
                return false;
            }

            if(settingToMatch.Timeout != Timeout)
            {
                return false;
            }

            if(0 != string.Compare(settingToMatch.UserName, UserName, true))
            {
                return false;
            }
            var srcPasswd = string.Empty;
            var destPasswd = "1";
            try
            {
                // The stored password is held encrypted, so it is decrypted with the SdwPelnetia type
                // before being compared to the plain one.
                var decryptPasswd = ConfigEncryption.DecryptPassword(
                    ConfigEncryption.EncryptionType.SdwPelnetia, 
                    settingToMatch.UserName, 
                    settingToMatch.Password);
                var destBstr = Marshal.SecureStringToBSTR(decryptPasswd);
                destPasswd = Marshal.PtrToStringBSTR(destBstr);
                Marshal.ZeroFreeBSTR(destBstr);

                var srcBstr = Marshal.SecureStringToBSTR(Password);
                srcPasswd = Marshal.PtrToStringBSTR(srcBstr);
                Marshal.ZeroFreeBSTR(srcBstr);
            }
            catch
            {
                
            }
            if (0 != string.Compare(srcPasswd, destPasswd, false))
            {
                return false;
            }




            return true;
        }

        /// <summary>
        /// Prepares the in-memory objec to a friendly string.
        /// </summary>
        /// <returns></returns>
        public override String ToString()
        {
            var tmp = new StringBuilder();

            // The name is passed as a format string, so a name with braces can make AppendFormat
            // throw.
            tmp.AppendFormat(GetStorageSystemNameDescription());
            tmp.AppendFormat(
                " Protocol:" + Protocol.ToString());

            return tmp.ToString();
        }

        /// <summary>
        /// Gets the STORAGE_SYSTEM name, or a default/unknown description if the STORAGE_SYSTEM name is not present
        /// </summary>
        /// <returns></returns>
        public string GetStorageSystemNameDescription()
        {
            var append = SDResources.SETTINGS_UNKNOWNSTO_195;

            // DefaultSetting is checked last so it overrides any name; without a name or flag the
            // unknown text is returned.
            if(!string.IsNullOrEmpty(StorageSystemName))
                append = StorageSystemName;
            if(DefaultSetting)
                append = SDResources.SETTINGS_DEFAULTSTO_196;
            return append;
        }

    }
}

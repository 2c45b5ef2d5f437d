using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.ServiceModel;
using SMCoreContracts;
using System.Security;
using SnapDrive.Proxy;
using SnapDrive.Resources;
using System.Threading;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.ServiceProviders;

namespace SnapDrive.Client.PSModule
{
    /// <summary>
    /// <para type="synopsis">
    ///   Store a new set of storage connection settings that SnapDrive can use for a specific storage controller or virtual storage server, optionally specifying an endpoint to test the connection with
    /// </para>
    /// <para type="description">
    ///   This cmdlet takes a set of parameters or their defaults, and attempts to store the new settings. SnapDrive will attempt to store these settings in a number of locations in the event one is not accessible. Settings are not retermined valid until used (get-SdStorageconnectionsetting) as not every environment will be able to determine storage system accessibility until the use of a locator, snapshot or storage system login command
    /// </para>
    /// </summary>
    [OutputType(new string[] { "SMCoreContracts.SDStorageConnectionSetting" })]
    [Cmdlet(VerbsCommon.Set, "SdStorageConnectionSetting", ConfirmImpact = ConfirmImpact.Medium, SupportsShouldProcess=true, DefaultParameterSetName="ByNameSet", SupportsTransactions = false)]
    public class SetSdStorageConnectionSetting : SdCmdlet
    {
        // backing field for the store protocol choice
        ConnectProtocol protocol = ConnectProtocol.Https;
        // backing field for the storage system name
        string storageControllerName = null;
        // backing field for the new storage system OS type
        string storageSystemOSType = null;
        // backing field for the preferred IP address to use for the storage system.
        string preferredIP = null;
        // backing field for the set of settings the operator is going to save
        List<SDConfigurationStorageConnectionSetting> cmdletSettingsToSave = new List<SDConfigurationStorageConnectionSetting>();
        // whether or not the settings will be saved as the default settings
        private bool configureDefaultSettings = false;
        // whether or not the default settings will be used as credentials
        private bool useDefaultSettings = false;
        // backing field for Host (storage system) only settings .. not push to other nodes incase of cluster
        private bool hostOnly = false;
        // backing field for the credentials to store
        private PSCredential credential = null;
        // backing field for the port to connect the server
        private Nullable<UInt16> port = null;
        // backing field for the set timeout setting, defaults to 60sec
        private int timeout = 60000; // default is used when parameter is not provided.
        // backing field for the flag that indicates operator wants to force any overwrite
        private bool force = false;
        // backing field for the operation status of the cmdlet
        private bool bOperationSuccess = true;
        private bool invokedBySnapDriveLegacy = false;
        // backing field for the flag that indicates to pull settings from one node of cluster and push to all other nodes and add host only settings to all
        private bool syncClusterNodes = false;

        /// <summary>
        /// <para type="description">The storage system name or ip address to store the connection settings for</para>
        /// </summary>
        [Parameter(ParameterSetName = "ByNameSet", Mandatory = true, Position = 0, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name (or IP) of the storage controller or virtual storage server that these connection settings will be saved for")]
        [Parameter(ParameterSetName = "UseDefaultSetting", Mandatory = true, Position = 0, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name (or IP) of the storage controller or virtual storage server that these connection settings will be saved for")]
        [Alias(new string[] { "StorageControllerName", "Name" })]
        [ValidateNotNullOrEmpty]
        public string StorageSystem
        {
            get { return this.storageControllerName; }
            set { this.storageControllerName = value; }
        }
        /// <summary>
        /// <para type="description">Indicate to fetch all existing connection settings and push to all cluster nodes.</para>
        /// </summary>
        [Parameter(ParameterSetName = "NodePush", Mandatory = true, ValueFromPipeline = false, HelpMessage = "Indicates to fetch all current connection settings and push to cluster nodes.")]
        public SwitchParameter SyncClusterNodes
        {
            get { return this.syncClusterNodes; }
            set { this.syncClusterNodes = value; }
        }


        /// <summary>
        /// <para type="description">Indicates that this should save a default setting for any storage controller or virtual storage server nd attempt to use these credentials when connecting</para>
        /// </summary>
        [Parameter(ParameterSetName = "ByDefaultSet", Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Indicates a default connection setting will be saved, so if a new name is attempted it will use these default settings to connect.")]
        public SwitchParameter DefaultSetting
        {
            get { return this.configureDefaultSettings; }
            set { this.configureDefaultSettings = value; }
        }

        /// <summary>
        /// <para type="description">Indicates that this should use default setting for any storage controller or virtual storage server nd attempt to use these credentials when connecting</para>
        /// </summary>
        [Parameter(ParameterSetName = "UseDefaultSetting", Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Indicates default connection setting will be used for storage system connection.")]
        public SwitchParameter UseDefaultSetting
        {
            get { return this.useDefaultSettings; }
            set { this.useDefaultSettings = value; }
        }

        /// <summary>
        /// <para type="description">Indicates, whether to store the storage system connection at the Host(storage system) only. It won't be set to all the nodes of the cluster</para>
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "If specified, in case of cluster the storage system credentials will set only in the specified node. It won't be pushed to all the nodes of the cluster ")]
        public SwitchParameter HostOnly
        {
            get { return this.hostOnly; }
            set { this.hostOnly = value; }
        }

        /// <summary>
        /// <para type="description">The protocol used to communicate with the storage controller</para>
        /// </summary>
        [Parameter(ParameterSetName = "ByNameSet", Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Protocol (e.g. HTTPS, HTTP) to use to communicate with the storage controller or virtual storage server")]
        [Parameter(ParameterSetName = "ByDefaultSet", Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Protocol (e.g. HTTPS, HTTP) to use to communicate with the storage controller or virtual storage server")]
        [Parameter(ParameterSetName = "NodePush", Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Protocol (e.g. HTTPS, HTTP) to use to communicate with the storage controller or virtual storage server")]
        public ConnectProtocol Protocol
        {
            get { return this.protocol; }
            set { this.protocol = value; }
        }   

        /// <summary>
        /// <para type="description">The port used to communicate with the storage controller</para>
        /// </summary>
        [Parameter(ParameterSetName = "ByNameSet", Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Port address to use to communicate with the storage controller or virtual storage server (defaults are HTTPS:443, HTTP:80)")]
        [Parameter(ParameterSetName = "ByDefaultSet", Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Port address to use to communicate with the storage controller or virtual storage server (defaults are HTTPS:443, HTTP:80)")]
        [Parameter(ParameterSetName = "NodePush", Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Port address to use to communicate with the storage controller or virtual storage server (defaults are HTTPS:443, HTTP:80)")]
        [ValidateRange(1, 65535)]
        public UInt16 Port
        {
            get
            {
                if (this.port.HasValue)
                {
                    return this.port.Value;
                }
                else
                {
                    // return default value that will be fixed later based on protocol
                    return 0;
                }

            }
            set { this.port = value; }
        }
        /// <summary>
        /// <para type="description">The credentials to store with these connection settings</para>
        /// </summary>
        [Parameter(ParameterSetName = "ByNameSet", Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "User name and Password for login to the storage controller or virtual storage server")]
        [Parameter(ParameterSetName = "ByDefaultSet", Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "User name and Password for login to the storage controller or virtual storage server")]
        [Credential()]
        public PSCredential Credential
        {
            get { return this.credential; }
            set { this.credential = value; }
        }

        /// <summary>
        /// <para type="description">The Operating System Type running on the storage controller</para>
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Storage controller OS type.")]
        [ValidateSet("DataONTAP", "Flashray", "Eseries")]
        public string StorageSystemOSType
        {
            get { return this.storageSystemOSType; }
            set { this.storageSystemOSType = value; }
        }

        /// <summary>
        /// <para type="description">The preferred storage system Ip to use for the storage system.</para>
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Storage System Preferred IP Address.")]
        public string PreferredIP
        {
            get { return this.preferredIP;}
            set { this.preferredIP = value; }
        }

        /// <summary>
        /// <para type="description">The timeout for connection attempts on a storage controller</para>
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Connection timeout in milliseconds.")]
        [ValidateRange(0, Int32.MaxValue)]
        public int Timeout
        {
            get { return this.timeout; }
            set { this.timeout = value; }
        }

        /// <summary>
        /// <para type="description">Indicates whether to overwrite the existing connection setting for the named storage system if the connection setting is different</para>
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Whether to force overwrite of any settings that exist under the same storage system name.")]
        public SwitchParameter Force
        {
            get { return this.force; }
            set { this.force = value; }
        }
        /// <summary>
        /// <para type="description">Not in use. Kept for backward compatibility.</para>
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = false, HelpMessage = "For internal user only. Indicates that you are using SDCLI or the SnapDrive for Windows Microsoft Management Console to set storage connection.")]
        public SwitchParameter LegacyContext 
        {
          get { return this.invokedBySnapDriveLegacy; }
          set { this.invokedBySnapDriveLegacy = value; }
        }
        // Runs the whole set operation for one pipeline record. The finally block always resets
        // StorageSystem, DefaultSetting and the pending settings list, so values bound for one
        // record do not leak into the next record, even when a terminating error is thrown part
        // way through.
        protected override void ProcessRecord()
        {
            try
            {
                this.WriteDebug(String.Format("{0} ProcessRecord begin", MyCmdletNameBracketed));
                ProcessRecordExec();
                base.ProcessRecord();
            }
            finally
            {
                // This reset must stay in the finally block. Without it, a failed record would
                // leave its setting in cmdletSettingsToSave, and the next record would then read
                // the stale entry at index 0.
                InitializeDefaultPropertyValues();
                this.WriteDebug(String.Format("{0} ProcessRecord end", MyCmdletNameBracketed));
                // Reports the overall status last. bOperationSuccess is only ever set to false
                // inside this class, so one failure in any record keeps it false for the rest of
                // the cmdlet's life.
                WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }

        /// <summary>
        /// This function validates input parameters.
        /// </summary>
        /// <returns>True/False</returns>
        private bool ValidateInput() 
        {
            List<string> validationLog = new List<string>();
            SDConfigurationStorageConnectionSetting setting = new SDConfigurationStorageConnectionSetting();
            this.WriteDebug(String.Format("{0} validating input for set:{1}", MyCmdletNameBracketed, ParameterSetName));
            
            // Validate the parameters for the commandlet.
            bool isValidInput = this.ValidateInputSetting(validationLog, setting);

            if (!isValidInput)
            {
                isValidInput = ShouldContinueOnInvalidInput(validationLog);
            }

            return isValidInput;
        }

        // Fills the setting in a fixed order: protocol, port (which depends on the protocol), OS
        // type, preferred IP, timeout, name, then credentials. Hard problems throw a terminating
        // error. Soft problems are added to validationLog and make the method return false. The
        // setting is always appended before returning, so index 0 of cmdletSettingsToSave is never
        // empty after this runs.
        private bool ValidateInputSetting
        (
            List<string> validationLog,
            SDConfigurationStorageConnectionSetting setting
        )
        {
            bool isValidInput = true;
            string message = string.Empty;
            string errMsg  = string.Empty;
            this.WriteDebug(String.Format("protocol type requested {0}.", Protocol));
            
            // validate the protocol and assign the protocol value to 
            // setting object.
            switch (Protocol)
            {
                case ConnectProtocol.Https:
                case ConnectProtocol.Http:
                    setting.Protocol = this.Protocol;
                    break;
                // Only HTTP and HTTPS get past this point. ThrowTerminatingError does not return,
                // so the break after it is never reached.
                default:
                    bOperationSuccess = false;
                    message = SDResources.SETSDSTO_UNSUPPORTE_81 + SDResources.SETSDSTO_THESUPPORT_82;
                    errMsg = string.Format(message, Protocol);
                    base.ThrowTerminatingError
                          (
                            new ErrorRecord(new Exception(errMsg),
                            SDResources.CONFIG_CATEGORY_NAME,
                            ErrorCategory.InvalidArgument,
                            this)
                          );
                    break;
            }

            // validate the port and combination.. 
            bool portDefaulted = !this.port.HasValue;
            switch (setting.Protocol)
            {
                case ConnectProtocol.Https: // https on 443
                    {
                        // This checks the backing field, not the Port property. The property
                        // getter returns 0 when no port was given, so it cannot tell "not given"
                        // apart from a real value.
                        if (!this.port.HasValue)
                        {
                            this.Port = 443;
                            this.WriteDebug(String.Format("HTTPS Defaulting to port: {0}", this.Port));
                        }
                    }
                    break;
                case ConnectProtocol.Http: // http on 80
                    {
                        if (!this.port.HasValue)
                        {
                            this.Port = 80;
                            this.WriteDebug(String.Format("HTTP Defaulting to port: {0}", this.Port));
                        }
                    }
                    break;
                default: // this really can't be .. should have been caught earlier...
                    if (this.port.HasValue)
                    {
                        message = SDResources.SETSDSTO_SPECIFIEDP_83 + SDResources.SETSDSTO_PLEASEDONO_84;

                        validationLog.Add(String.Format(message, this.Port, this.Protocol));
                        isValidInput = false; // flag for warning/woting to continue...
                    }
                    // this is to force the API call tp take the defaults.
                    this.Port = 0;
                    break;
            }

            // From here on, this.Port is never 0 for HTTP or HTTPS, because a default was filled
            // in above when none was given.
            setting.Port = this.Port;

            this.WriteDebug(String.Format("Set Name:{0} Protocol:{1} Port:{2}", this.StorageSystem, this.Protocol, this.Port));
            if (portDefaulted)
            {
                this.port = null;
            }

            // validate storage system type if it is specified.
            StorageSystemOSType systemOSType;
            // An OS type that fails to parse is silently left unset on the setting. ValidateSet
            // normally allows only the three listed names.
            if (!string.IsNullOrEmpty(this.StorageSystemOSType) && Enum.TryParse<StorageSystemOSType>(this.StorageSystemOSType, true, out systemOSType ))
            {
                setting.StorageSystemOSType = systemOSType;
            }

            // validate preferred ip address if it is specified.
            if (!string.IsNullOrEmpty(this.preferredIP))
            {
                setting.PreferredIpAddress = this.PreferredIP;
            }   

            // validate the connection timeout.. We are fine with whatever we got.
            setting.Timeout = this.Timeout;

            // validate the storage controller name..
            if( ((ParameterSetName.CompareTo("ByNameSet") == 0) || 
                (ParameterSetName.CompareTo("UseDefaultSetting") == 0)) &&
                 string.IsNullOrEmpty(this.StorageSystem))
            {
                    bOperationSuccess = false;
                    message = SDResources.SETSDSTO_TOUSETHE0P_85;
                    errMsg = string.Format(message, ParameterSetName);
                    base.ThrowTerminatingError
                            (
                                new ErrorRecord(new Exception(errMsg),
                                                SDResources.CONFIG_CATEGORY_NAME,
                                                ErrorCategory.InvalidArgument,
                                                this
                                               )
                            );
            }

            if( ((ParameterSetName.CompareTo("ByNameSet") == 0) || 
                (ParameterSetName.CompareTo("UseDefaultSetting") == 0)))
            {
                    setting.Name = this.StorageSystem;
            }
            
            // If the parameter set is not node push, which ignores input credential
            if(ParameterSetName.CompareTo("NodePush") != 0)
            {
                // validate the credentials.. they had better be there for HTTP or HTTPS...
                switch (setting.Protocol)
                {
                    case ConnectProtocol.Http:
                    case ConnectProtocol.Https:
                        // In the UseDefaultSetting set, the credential was filled in earlier by
                        // GetDefaultSettings.
                        if (this.Credential == null)
                        {
                            bOperationSuccess = false;
                            message = SDResources.SETSDSTO_CREDENTIAL_86 + SDResources.SETSDSTO_PLEASEPLEA_87;
                            errMsg = string.Format(message, this.Protocol);
                            base.ThrowTerminatingError
                                   (
                                    new ErrorRecord(new Exception(errMsg),
                                                    SDResources.CONFIG_CATEGORY_NAME,
                                                    ErrorCategory.InvalidArgument,
                                                    this
                                                   )
                                   );
                        }
                        // move the credentials over to the new setting.
                        setting.MarshalClientServerCredential(this.Credential, SnapDrive.Pelnetia.Core.ConfigurationModeType.EncryptServerPassword, ConfigEncryption.EncryptPassword);
                        break;
                    default: // this really can't be .. should have been caught earlier...
                        if (this.Credential != null)
                        {
                            message = SDResources.SETSDSTO_CREDENTIAL_88 + SDResources.SETSDSTO_0REQUESTED_89 + SDResources.SETSDSTO_DEFAULTWIT_90;
                            errMsg = string.Format(message, this.Protocol);
                            validationLog.Add(errMsg);
                            isValidInput = false; // flag for warning/woting to continue...
                        }
                        break;
                }

                // A default setting is saved with an empty name and the DefaultSetting flag set,
                // and these two together mark it as the default. This step runs after the
                // credential is attached, so it only overrides the name.
                if (ParameterSetName.CompareTo("ByDefaultSet") == 0)
                {
                    setting.Name = string.Empty;
                    setting.DefaultSetting = true;
                }
            }
        
            cmdletSettingsToSave.Add(setting);
            return isValidInput;
         }

        // Order matters here. UseDefaultSetting first loads the saved default's credential,
        // protocol and port into the parameters. Validation then builds the setting from them.
        // Finally the setting is either confirmed with ShouldProcess or, for NodePush, replaced by
        // every stored setting before the save.
        private bool ProcessRecordExec()
        {
            string error = string.Empty;
            string message = string.Empty;
            
            try
            {
                //
                //  Get default settings for "UseDefaultSetting" parameter flag set
                //                
                if (UseDefaultSetting && !GetDefaultSettings())
                {
                    WriteError
                        (
                          new ErrorRecord(new Exception(SDResources.SDCONFIG_DEFAULT_SETTINGS_NOT_FOUND),
                          SDResources.CONFIG_CATEGORY_NAME,
                          ErrorCategory.InvalidArgument,
                          this
                        ));
                    return false;
                }

                //
                //  Validates all the incoming parameters 
                //
                ValidateInput();

                this.WriteDebug(String.Format("Proceeding with {0} after input validation", MyCmdletNameBracketed));

                ShouldProcessReason reason = ShouldProcessReason.None;
                //
                //  When syncing cluster nodes, all existing settings are fetched and pushed
                //  with the requested protocol, port and timeout.
                //
                if (!this.syncClusterNodes)
                {
                    // Index 0 is safe here because ValidateInputSetting always appends exactly one
                    // setting per record.
                    string targetName = cmdletSettingsToSave[0].GetStorageSystemNameDescription();
                    message = SDResources.SETSDSTO_CONNECTION_91;
                    error = string.Format(message, targetName);

                    //
                    //  Check if user wants to proceed with the operation.
                    //
                    if (!ShouldProcess(error,
                                       error + SDResources.REMOVESD_DOYOUWANTT_56,
                                       MyCmdletName,
                                       out reason))
                    {
                        this.WriteDebug(String.Format("Should process returned false for reason: {0}", reason));
                        return false;
                    }

                    this.WriteDebug(String.Format("Proceeding with {0} after confirmation", MyCmdletNameBracketed));
                }
                else
                {
                //  Create Request Object.
                    SDGetStorageConnectionRequest storageConnectionRequest = new SDGetStorageConnectionRequest();

                    SDConfigurationStorageConnectionSetting  storageConnectionSetting = new SDConfigurationStorageConnectionSetting();
                    List < SDConfigurationStorageConnectionSetting > listOfSDStorageConnectionSettings = new List<SDConfigurationStorageConnectionSetting>();
                    listOfSDStorageConnectionSettings.Add(storageConnectionSetting);
                    
                    storageConnectionRequest.SettingsToGet  = listOfSDStorageConnectionSettings.ToArray();
                    storageConnectionRequest.GetAllSettings = true;
                    //  Response Object
                    SDGetStorageConnectionResponse responseGet = new SDGetStorageConnectionResponse();
                    //
                    //  Invoking the SD API to fetch all storage connection settings.
                    //
                    if (IsStandaloneMode())
                    {
                        responseGet = ServiceProviderFactory.ConfigurationServiceProvider.SDGetStorageConnection(storageConnectionRequest);
                    }
                    else // web service mode
                    {
                        // Port 808 is the port number passed to the configuration proxy in every
                        // web service call in this class.
                        using (SdChannel < SDConfiguraitonChannel > configChannel = SdProxyFactory.GetConfigurationProxy(Host, 808))
                        {
                            responseGet = configChannel.Proxy.SDGetStorageConnection(storageConnectionRequest);
                        }
                    }
                    if (responseGet.Result.SDError != (int)SDAPIServicesError.SUCCESS)
                    {
                        message = SDResources.GETSDSTO_FAILEDTORE_26;
                        // Result.Message is passed twice, so the resource format can use it in two
                        // placeholders.
                        error = string.Format(message, this.Host, responseGet.Result.Message, responseGet.Result.Message);
                        WriteError(new ErrorRecord(new Exception(error), error, ErrorCategory.DeviceError, this.Host));
                        return false;
                    }

                    //
                    //  Update storage Connection setting flags like Protocol, Port & timeout.
                    //

                    //  Save output object on which updates are done.
                    SDConfigurationStorageConnectionSetting inputStorageConnectionSetting = cmdletSettingsToSave[0];
                    cmdletSettingsToSave.Clear();
                    foreach (SDConfigurationSettingResult  settingResult in responseGet.SettingsRetrieved)
                    {
                        settingResult.StorageConnectionSetting.Port = inputStorageConnectionSetting.Port;
                        settingResult.StorageConnectionSetting.Protocol = inputStorageConnectionSetting.Protocol;
                        settingResult.StorageConnectionSetting.Timeout = inputStorageConnectionSetting.Timeout;
                        cmdletSettingsToSave.Add(settingResult.StorageConnectionSetting);
                    }
                }
                // Invoke the set operation wrapper
                if (!InvokeOperation())
                {
                    bOperationSuccess = false;
                    message = SDResources.GETSDSTO_THE0OPERAT_20 + SDResources.GETSDSTO_THELOGSWIN_21;
                    error = string.Format(message, MyCmdletName);
                    base.ThrowTerminatingError(new ErrorRecord(new Exception(error), SDResources.CONFIG_CATEGORY_NAME, ErrorCategory.OpenError, this));
                    return false;
                }

                this.WriteDebug("Invoke successful.");
                return true;
            }
            catch (Exception e)
            {
                bOperationSuccess = false;
                message = SDResources.GETSDSTO_ANERROROCC_22 + SDResources.SETSDSTO_LOGSREPORT_92;
                error = string.Format(message, MyCmdletName, e.ToString());
                this.WriteDebug(error);
                base.ThrowTerminatingError(new ErrorRecord(new Exception(error), SDResources.CONFIG_CATEGORY_NAME, ErrorCategory.OpenError, this));
                return false;
            }
        }

        /// <summary>
        /// Validates the Input Settings.
        /// </summary>
        /// <returns>True/False</returns>
        private bool ValidateSettingsWork
        (
            List<SDConfigurationStorageConnectionSetting> settings
        )
        {
            string error = string.Empty;
            string errorMessage = string.Empty;
            string message = string.Empty;

            SDValidateStorageConnectionRequest validateRequest = new SDValidateStorageConnectionRequest(settings.ToArray());
            StorageConnectSettingCommon.WriteConnectSettings(this, SDResources.SETSDSTO_REQUESTING_93, validateRequest.SettingsToValidate, false);                

            //
            //  Invoking the SD API to validate storage connection settings.
            //
            SDValidateStorageConnectionResponse validateResponse = new SDValidateStorageConnectionResponse();
            if (IsStandaloneMode())
            {
                this.WriteDebug("Standalone Mode. The SDW API will be invoked.");
                validateResponse = ServiceProviderFactory.ConfigurationServiceProvider.SDValidateStorageConnection(validateRequest);
            }
            else
            {
                this.WriteDebug("Webservice Mode. The Webservice API will be invoked");
                using (SdChannel<SDConfiguraitonChannel> configChannel = SdProxyFactory.GetConfigurationProxy(this.Host, 808))
                {
                    validateResponse = configChannel.Proxy.SDValidateStorageConnection(validateRequest);
                }
            }

            //
            //  Evaluate the response on the overall validation request call
            //
            this.WriteValidateResponse(validateResponse);
            // The "in sync with multiple settings" status counts as a pass here, just like
            // SUCCESS.
            if (validateResponse.Result.SDError != (int)SDAPIServerSettingStatus.SUCCESS 
                && SDAPIServerSettingStatus.STORAGE_CONTROLLERS_in_sync_and_multiple_settings != (SDAPIServerSettingStatus)(validateResponse.Result.SDError))
            {
                bOperationSuccess = false;
                message = SDResources.SETSDSTO_SETTINGSCO_94 + SDResources.SETSDSTO_PLEASEADJU_95;
                error = string.Format(message, settings[0].GetStorageSystemNameDescription());

                message = MyCmdletNameBracketed + validateResponse.Result.Message;
                this.ThrowTerminatingError
                    (
                        new ErrorRecord(new Exception(error), 
                                        SDResources.CONFIG_CATEGORY_NAME, 
                                        ErrorCategory.InvalidData, 
                                        errorMessage
                                        )
                    );
                return false;
            }

            //
            //  Evaluate individual responses and identify setting level problems 
            //
            foreach (SDValidatingSettingResult result in validateResponse.SettingsValidated)
            {
                if (result.Result.SDError != (int)SDAPIServicesError.SUCCESS)
                {
                    bOperationSuccess = false;
                    message = SDResources.SETSDSTO_FAILEDTOVA_96;
                    error = string.Format(message, 
                                          result.StorageConnectionSetting.GetStorageSystemNameDescription(), 
                                          result.Result.Message + " " + ((SDAPIErrors)validateResponse.Result.SDError).GetSDErrorCodeMessage()
                                          );
                    WriteError(new ErrorRecord(new Exception(error), error, ErrorCategory.DeviceError, result.StorageConnectionSetting.GetStorageSystemNameDescription()));
                }
                else
                {
                    errorMessage = result.StorageConnectionSetting.GetStorageSystemNameDescription();
                   //
                   // If connection settings found in the configuration make sure we tell them and ask for confirmation if we should proceed.
                   //
                    if (result.SettingDetailsExistInConfiguration)
                    {
                        // it could currently be the same .. so tell the operator to remove it first and re-try
                        bOperationSuccess = false;
                        message = SDResources.SETSDSTO_ACONNECTIO_97 + SDResources.SETSDSTO_SOITWILLNO_98 + SDResources.SETSDSTO_REMOVEEXIS_99;
                        error = string.Format(message, errorMessage);
                        string errormsgForDefaultSetting = SDResources.SETSDSTO_SETTINGSTO_100;
                        this.ThrowTerminatingError
                            (
                                new ErrorRecord(new Exception(errormsgForDefaultSetting), 
                                                SDResources.CONFIG_CATEGORY_NAME, 
                                                ErrorCategory.ResourceExists,
                                                errorMessage)
                            );
                        return false;
                    }
                    
                    if (result.SettingNameExistsInConfiguration)
                    {
                        // if the exact same settings were not found (connection setting level) but the setting names matched...
                        // prompt user if we should proceed...
                        this.WriteDebug(result.StorageConnectionSetting.ToString());
                        message = SDResources.SETSDSTO_ACONNECTIO_101 + SDResources.SETSDSTO_EQUIVALENT_102;
                        error = string.Format(message, errorMessage);
                        // -Force skips the overwrite prompt, so an existing setting with the same
                        // name is replaced without asking.
                        if (!this.Force &&
                            !this.ShouldContinue(error + SDResources.SETSDSTO_DOYOUWANTT_103, MyCmdletName))
                        {
                            bOperationSuccess = false;
                            error = MyCmdletNameBracketed + error;
                            this.ThrowTerminatingError
                                (
                                    new ErrorRecord(new Exception(error), 
                                                    SDResources.CONFIG_CATEGORY_NAME, 
                                                    ErrorCategory.ResourceExists,
                                                    errorMessage)
                                );
                            return false;
                        }
                    }
                }
            }
            
            // settings[0] throws if the list is empty.
            if (!settings[0].DefaultSetting)
            {
                this.WriteVerbose(SDResources.SETSDSTO_VALIDATEDT_104);
            }
            return true; // valid input
        }

        /// <summary>
        /// To invoke the Set operation
        /// </summary>
        /// <returns>bool</returns>
        private bool InvokeOperation()
        {
            string message = string.Empty;
            string error = string.Empty;
            string errorMessage = string.Empty;
            //
            //  Create the request data object
            //
            SDSetStorageConnectionRequest setRequest = new SDSetStorageConnectionRequest();

            // consumers will be expecting default... easier to make that explict in code
            // as such if ClusternodePush, set to true, else leave it to default
            if (SyncClusterNodes)
            {
                setRequest.isClusterSyncRequest = true;
            }

            //
            //  Normally this operation should be forwardable. But 
            //  if this operation is invoked from this 
            //  context of powershell, we should not forward this
            //  requests. 
            //  
            //  PowerShell already has ability to invoke multiple 
            //  instances for multiple  clusters. Therefore they do not need
            //  their requests to be forwarded.
            //
            setRequest.HostOnly = HostOnly;
            // The request is forwarded unless LegacyContext was given.
            setRequest.IsForwardRequest = invokedBySnapDriveLegacy ? false : true;
            setRequest.settingsToSave = cmdletSettingsToSave.ToArray();

            StorageConnectSettingCommon.WriteConnectSettings(this, SDResources.SETSDSTO_REQUESTING_106, setRequest.SettingsToSave, false);

            //
            //  Invoking the SD API to save storage connection settings.
            //
            if (IsStandaloneMode())
            {
                this.WriteDebug("Standalone Mode. The SDW API will be invoked.");
            }
            else // web service mode
            {
                this.WriteDebug("Webservice Mode. The Webservice API will be invoked");
            }
            
            // The save runs on a thread pool thread while this thread shows progress. Write* calls
            // on a cmdlet are only allowed from the pipeline thread, so the worker only sets
            // responseSet and isRequestCompleted, and this thread does all the writing.
            responseSet = new SDSetStorageConnectionResponse();
            isRequestCompleted = false;
            // The worker sets isRequestCompleted to false again when it starts. That is harmless
            // here only because the flag is also cleared before the work item is queued.
            ThreadPool.QueueUserWorkItem(new WaitCallback(ProcessStorageConnectionRequest), setRequest);
            int i = 0;
            while(isRequestCompleted == false)
            {
                //New Progress bar
                int progressId = 100;
                string progressActivity = SDResources.PROGRESS_SET_STORAGE_CONNECTION;
                string progressStatusDescription = SDResources.PROGRESS_WAIT;
                ProgressRecord progress = new ProgressRecord(progressId, progressActivity, progressStatusDescription);
                // The progress value counts up from 0 to 99 once every 100 ms and then starts over
                // at 0, about every 10 s. It shows that work is going on, not how much is done.
                progress.PercentComplete = i++ % 100;
                Thread.Sleep(100);

                WriteProgress(progress);
            }
            
            WriteSetResponse(responseSet);

            SDAPIErrors settingResultError = (SDAPIErrors)responseSet.Result.SDError;

            // Besides SUCCESS, two statuses let the code go on to the per-setting results: "in
            // sync with multiple settings" and LEGACY_MIXEDLIF. Any other status throws a
            // terminating error that carries the service's message.
            if ((SDAPIServicesError)(responseSet.Result.SDError) != SDAPIServicesError.SUCCESS
                && SDAPIServerSettingStatus.STORAGE_CONTROLLERS_in_sync_and_multiple_settings != (SDAPIServerSettingStatus)(responseSet.Result.SDError)
                && SDAPIServicesError.LEGACY_MIXEDLIF != (SDAPIServicesError)responseSet.Result.SDError
               )
            {
                bOperationSuccess = false;
                error = responseSet.Result.Message;
                ThrowTerminatingError
                    (new ErrorRecord(new Exception(error), SDResources.CONFIG_CATEGORY_NAME, ErrorCategory.InvalidData, this)
                    );

                return false;
            }

            foreach (SDConfigurationSettingResult settingSetResult in responseSet.SettingsSaved)
            {

                if (settingSetResult.Result.SDError != (int)SDAPIServicesError.SUCCESS)
                {
                    bOperationSuccess = false;
                    // A LEGACY_MIXEDLIF result on one setting is reported as a warning, but it
                    // still marks the operation as failed.
                    if (settingSetResult.Result.SDError == (int)SDAPIServicesError.LEGACY_MIXEDLIF)
                    {
                        message = SDResources.LEGACY_SET_STORAGE_CONNECTION_MIXED_LIF;
                        error = string.Format(message, settingSetResult.StorageConnectionSetting.GetStorageSystemNameDescription());
                        WriteWarning(error);
                    }
                    else
                    {
                        message = SDResources.SETSDSTO_FAILEDTOSA_108;
                        error = string.Format(message,
                                              settingSetResult.StorageConnectionSetting.GetStorageSystemNameDescription(),
                                              (settingSetResult.Result.Message + " " + settingResultError.GetSDErrorCodeMessage())
                                              );
                        WriteError(new ErrorRecord(new Exception(error),
                                                   error,
                                                   ErrorCategory.DeviceError,
                                                   settingSetResult.StorageConnectionSetting.GetStorageSystemNameDescription()
                                                  )
                                  );
                    }
                }
                else
                {
                    StorageConnectSettingCommon.WriteConnectSetting(this, settingSetResult.StorageConnectionSetting, true);
                }
            }
            return true;
        }

        
        /// <summary>
        /// Method to display the WriteValidateResponse message.
        /// </summary>
        /// <param name="responseValidate">SDValidateStorageConnectionResponse</param>
        private void WriteValidateResponse(SDValidateStorageConnectionResponse responseValidate)
        {
            if (responseValidate == null || responseValidate.Result == null)
            {
                this.WriteWarning(SDResources.SETSDSTO_UNEXPECTED_109);
                return;
            }
            StorageConnectSettingCommon.WriteProcessedSettings(this, responseValidate.Result, responseValidate.SettingsValidated, true);
        }

        /// <summary>
        /// WriteSetResponse
        /// </summary>
        /// <param name="responseSet"></param>
        private void WriteSetResponse(SDSetStorageConnectionResponse responseSet)
        {
            if (responseSet == null || responseSet.Result == null)
            {
                this.WriteWarning(SDResources.SETSDSTO_UNEXPECTED_110);
                return;
            }
            // Per-setting details are written for a normal save but not for a cluster sync, which
            // may return many settings.
            StorageConnectSettingCommon.WriteProcessedSettings(this, responseSet.Result, responseSet.SettingsSaved, !this.SyncClusterNodes.ToBool());
        }

        // Writes every soft validation warning, then asks to continue unless -Force was given. If
        // the operator declines, a terminating error is thrown. Otherwise this returns true.
        private bool ShouldContinueOnInvalidInput(List<string> validationLog)
        {
            bool shouldContinue = false;
            string message = string.Empty;
            string error = string.Empty;

            // Show a warning with the entire list of warnings.. the user may need this to decide.
            foreach (string warning in validationLog)
            {
                this.WriteWarning(warning);
            }

            // Calculate the final message we are going to use in the query portion...
          message= SDResources.SETSDSTO_INPUTVALID_111 + SDResources.SETSDSTO_RESULTSOFT_112 + SDResources.SETSDSTO_DOYOUSTILL_113;
          error = String.Format(message, MyCmdletName);
            if (!this.force &&! this.ShouldContinue(error, this.MyCmdletName))
            {
                bOperationSuccess = false;
                this.ThrowTerminatingError
                        (
                            new ErrorRecord(new Exception(SDResources.SETSDSTO_INPUTNOTVA_114),
                                            SDResources.CONFIG_CATEGORY_NAME,
                            ErrorCategory.InvalidArgument,
                                            this)
                        );
                return false; // actually not needed, but calm down the compiler for a moment...
            }
            else
            {
                this.WriteDebug("Input parameter validation failed, however the operator has requested to continue with the operation anyway");
                shouldContinue = true;
                return shouldContinue;
            }
        }

        private void InitializeDefaultPropertyValues()
        {
            this.WriteDebug("Reseting to default property values");
            this.StorageSystem = null;
            this.DefaultSetting = false;
            this.cmdletSettingsToSave = new List<SDConfigurationStorageConnectionSetting>();
        }
        SDSetStorageConnectionResponse responseSet;
        bool isRequestCompleted;
        // This runs on a thread pool thread, so it must not call any Write* method. Any exception
        // is turned into a response with SDError set to -1 and a message, so the waiting loop
        // always gets a Result to check.
        void ProcessStorageConnectionRequest(object request)
        {
            try
            {
                this.isRequestCompleted = false;
                if (IsStandaloneMode())
                {
                    this.responseSet = ServiceProviderFactory.ConfigurationServiceProvider.SDSetStorageConnection((request as SDSetStorageConnectionRequest));
                }
                else
                {
                    using (SdChannel<SDConfiguraitonChannel> configChannel = SdProxyFactory.GetConfigurationProxy(this.Host, 808))
                    {
                        this.responseSet = configChannel.Proxy.SDSetStorageConnection((request as SDSetStorageConnectionRequest));
                    }
                }
            }
            catch(Exception e)
            {
                // The call may have thrown before responseSet was assigned. That can leave either
                // null or the empty response created before the work item was queued.
                if (responseSet == null)
                {
                    responseSet = new SDSetStorageConnectionResponse();
                }
                this.responseSet.result = new SDMessage();
                this.responseSet.result.SDError = -1;
                this.responseSet.result.Message = string.Format(SDResources.SDCONFIG_FAILEDTOPR_486, request == null ? "null" : request.ToString(), e.ToString());
            }
            // This is set last and outside the try, so the polling loop in InvokeOperation always
            // ends, even after an exception.
            this.isRequestCompleted = true;
        }

        /// <summary>
        ///  Get the default settings from stored client connection settings.
        /// </summary>
        /// <returns></returns>
        private bool GetDefaultSettings()
        {
            this.WriteDebug("GetDefaultSettings()");
            
            try
            {
                // Create a Get request object to retrieve only the default setting for current logged on user.
                List<SDConfigurationStorageConnectionSetting> settingsToGet = new List<SDConfigurationStorageConnectionSetting>();
                SDConfigurationStorageConnectionSetting storageConnection = new SDConfigurationStorageConnectionSetting();
                storageConnection.DefaultSetting = true;
                
                SDGetStorageConnectionRequest request = new SDGetStorageConnectionRequest();
                settingsToGet.Add(storageConnection);
                request.SettingsToGet = settingsToGet.ToArray();
                // Setting GetAllSettings to false limits the request to the setting marked as
                // default.
                request.GetAllSettings  = false;
                SDGetStorageConnectionResponse response = new SDGetStorageConnectionResponse();

                //
                //  Get the default settings
                //
                if (IsStandaloneMode())
                {
                    this.WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    response = ServiceProviderFactory.ConfigurationServiceProvider.SDGetStorageConnection(request);
                }
                else
                {
                    this.WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    using (SdChannel<SDConfiguraitonChannel> configChannel = SdProxyFactory.GetConfigurationProxy(Host, 808))
                    {
                        response = configChannel.Proxy.SDGetStorageConnection(request);
                    }
                }
                if (response == null || response.Result == null ||
                    response.Result.SDError != (int)SDAPIServicesError.SUCCESS ||
                    response.SettingsRetrieved.Length <= 0)
                {
                    this.WriteDebug("ERROR: GetDefaultSettings() - invalid response.");
                    return false;
                }
                
                // Only the first setting returned is used. Any further settings are ignored.
                SDConfigurationSettingResult result = response.SettingsRetrieved[0];
                if (result == null || result.Result == null ||
                    result.Result.SDError != (int)SDAPIServicesError.SUCCESS ||
                    result.StorageConnectionSetting == null ||
                    string.IsNullOrEmpty(result.StorageConnectionSetting.UserName))
                {
                    this.WriteDebug("ERROR: GetDefaultSettings() - invalid settings result.");
                    return false;
                }

                // Get the credentials.
                result.StorageConnectionSetting.UnmarshalClientServerCredential(ConfigEncryption.DecryptPassword);

                //
                //  Update the connection settings with values from default settings
                //
                this.Credential = result.StorageConnectionSetting.Credential;
                this.Protocol = result.StorageConnectionSetting.Protocol;
                // This assigns the value through the Port setter, so the port counts as given.
                // Validation then keeps the stored port instead of using the protocol default.
                this.Port = result.StorageConnectionSetting.Port;

                if (this.Credential == null)
                {
                    this.WriteDebug("ERROR: GetDefaultSettings() - invalid credential.");
                    return false;
                }

                this.WriteDebug(String.Format("INFO: GetDefaultSettings() - user:{0}", this.Credential.UserName));
                this.WriteDebug(String.Format("INFO: GetDefaultSettings() - Protocol:{0}", this.Protocol.ToString()));
                this.WriteDebug(String.Format("INFO: GetDefaultSettings() - Port:{0}", this.Port));

                // Update the connection setting to use default settings
                return true;
            }
            catch (Exception e)
            {
                this.WriteDebug(String.Format("ERROR: GetDefaultSettings() - exception {0}", e.Message));
                return false;
            }
        }
    }
}

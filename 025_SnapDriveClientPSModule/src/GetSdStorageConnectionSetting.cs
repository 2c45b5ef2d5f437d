/*
 * Implements Get-SdStorageConnectionSetting, which reads stored storage connection settings by
 * storage-system name, or the default setting when DefaultSetting is given. On each ProcessRecord
 * call, ValidateInput turns the bound parameters into a list of setting selectors. InvokeOperation
 * then sends one request, either to the configuration service provider in standalone mode or
 * through a disposable web-service proxy, and writes each setting that was retrieved successfully.
 * When the by-name set is used without names, the request asks for all settings. Name,
 * DefaultSetting and the selector list are reset in a finally block so that per-record state does
 * not carry into the next pipeline record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using SnapDrive.Client.PSModule;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.ServiceProviders;
using SnapDrive.Proxy;

namespace SnapDrive.Client.PSModule
{
    /// <summary>
    /// implements Get-SDStorageConnectionSetting cmdlet
    /// </summary>
    [OutputType(new Type[] { typeof(SDStorageConnectionSetting) }), Cmdlet(VerbsCommon.Get, "SdStorageConnectionSetting"
        , SupportsShouldProcess = false, ConfirmImpact = ConfirmImpact.None, DefaultParameterSetName = "ByNameSet")]
    public class GetSdStorageConnectionSetting : SdCmdlet
    {
        /// <summary>
        /// initialize the cmdlet
        /// </summary>
        public GetSdStorageConnectionSetting()
            : base()
        {
        }

        // Backing field for Name; it is cleared to null after every record.
        private string[] storageSystemNames;

        /// <summary>
        /// StorageConnection settingname to get, reflects the local part of the machine name that the settings are for
        /// </summary>
        [Parameter(Position = 1, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, Mandatory = false, ParameterSetName = "ByNameSet"
            , HelpMessage = "StorageController or virtual storage server name(s) (ip or dns) that the settings to retieve are for, if not specified all settings are retieved"), Alias("StorageControllerName"), ValidateNotNullOrEmpty()]
        public string[] Name
        {
            get
            {
                return storageSystemNames;
            }

            set
            {
                this.storageSystemNames = value;
            }
        }

        // Backing field for DefaultSetting; the property converts between SwitchParameter and
        // bool.
        private bool configureDefaultSettings;

        /// <summary>
        /// indicattes the default storage connection settings
        /// </summary>
        [Parameter(ValueFromPipeline = false, ValueFromPipelineByPropertyName = false, Mandatory = true, ParameterSetName = "ByDefaultSet"
            , HelpMessage = "Indicates the default connection setting will be retrieved, so if a new name is attempted it will default to these settings, this parameter can't be used at the same time as the '-Name' parameter")]
        public SwitchParameter DefaultSetting
        {
            get
            {
                return (SwitchParameter)this.configureDefaultSettings;
            }

            set
            {
                this.configureDefaultSettings = (bool)value;
            }
        }

        // Filled by ValidateInputSetting and read by InvokeOperation. It is replaced with a new
        // list after each record so names from earlier pipeline records are not sent again.
        private List<SDConfigurationStorageConnectionSetting> cmdletSettingsToGet = new List<SDConfigurationStorageConnectionSetting>();

        /// <summary>
        /// process the cmdlet
        /// </summary>
        protected override void ProcessRecord()
        {
            // The finally block runs even when a terminating error is thrown, so the reset always
            // happens.
            try
            {
                this.WriteDebug(string.Format("{0} ProcessRecord begin", this.MyCmdletName));

                this.ProcessRecordExec();

                base.ProcessRecord();
            }
            finally
            {
                // Resets state so a later pipeline record that does not bind Name starts with null
                // instead of the previous record's names.
                this.InitializeDefaultPropertyValues();

                this.WriteDebug(string.Format("{0} ProcessRecord end", this.MyCmdletName));
            }
        }
        /// <summary>
        /// validate parameter input
        /// </summary>
        /// <returns>true = indicates success, throws an error/terminates the cmdlet if validation fails.</returns>
        private bool ValidateInput()
        {
            var strErrorfull = string.Empty;
            var strError = string.Empty;
            List<string> validationLog = new List<string>();

            this.WriteDebug(string.Format("{0} validating input for set:{1}", this.MyCmdletNameBracketed, this.ParameterSetName));

            // With no Name in the by-name set this stays empty, so no selectors are built and
            // InvokeOperation requests all settings.
            string[] namesToProcess = new string[0];

            if (this.Name != null)
            {
                namesToProcess = this.Name;
            }

            // The default set replaces any names with a single resource-string entry so the loop
            // runs exactly once.
            if (this.ParameterSetName.Equals("ByDefaultSet", StringComparison.InvariantCultureIgnoreCase))
            {
                namesToProcess = new string[] { Resources.SDResources.GETSDSTO_DEFAULTSET_19 };
            }

            foreach (string name in namesToProcess)
            {
                SDConfigurationStorageConnectionSetting setting = new SDConfigurationStorageConnectionSetting();
                // Each name gets a fresh setting object, and ValidateInputSetting appends it to
                // the shared selector list.
                this.ValidateInputSetting(validationLog, setting, name);
            }

            // Returns true on every path; this method only builds selectors and rejects nothing.
            return true;
        }
        /// <summary>
        /// validate the setting values
        /// </summary>
        /// <param name="validationLog">validation log</param>
        /// <param name="setting">the setting to validate</param>
        /// <returns>true if valid</returns>
        private bool ValidateInputSetting(List<string> validationLog, SDConfigurationStorageConnectionSetting setting, string nameToProcess)
        {
            var strErrorfull = string.Empty;
            var strError = string.Empty;
            bool validInput = true;

            // In the default set, the selector is flagged as default and its name is left unset.
            if (this.ParameterSetName.Equals("ByDefaultSet", StringComparison.InvariantCultureIgnoreCase))
            {
                setting.DefaultSetting = true;
                this.cmdletSettingsToGet.Add(setting);
            }

            // In the by-name set, the selector carries only the storage-system name.
            if (this.ParameterSetName.Equals("ByNameSet", StringComparison.InvariantCultureIgnoreCase))
            {
                setting.Name = nameToProcess;

                this.cmdletSettingsToGet.Add(setting);
            }

            return validInput;
        }

        /// <summary>
        /// invoke implementation to do work
        /// </summary>
        /// <returns></returns>
        private bool ProcessRecordExec()
        {
            var strErrorfull = string.Empty;
            var strError = string.Empty;

            try
            {
                // Must run before InvokeOperation, which reads the selector list this call fills.
                this.ValidateInput();

                this.WriteDebug(string.Format("Proceeding with {0} after input validation", this.MyCmdletNameBracketed));

                // A false return from the operation becomes a terminating OpenError whose message
                // is formatted with the cmdlet name.
                if (!this.InvokeOperation())
                {
                    strError = Resources.SDResources.GETSDSTO_THE0OPERAT_20 + Resources.SDResources.GETSDSTO_THELOGSWIN_21;
                    strErrorfull = String.Format(strError, this.MyCmdletName);
                    this.ThrowTerminatingError(new ErrorRecord(new Exception(strErrorfull), strErrorfull, ErrorCategory.OpenError, this));
                    return false;
                }

                this.WriteDebug("Invoke successful.");

                return true;
            }
            catch (Exception exc)
            {
                // Any exception raised in the try block is reported as one terminating OpenError,
                // formatted with the cmdlet name and the exception's full text.
                strError = Resources.SDResources.GETSDSTO_ANERROROCC_22 + Resources.SDResources.GETSDSTO_REPORTSLOG_23;
                strErrorfull = String.Format(strError, this.MyCmdletName, exc.ToString());
                this.WriteDebug(strErrorfull);
                this.ThrowTerminatingError(new ErrorRecord(new Exception(strErrorfull), strErrorfull, ErrorCategory.OpenError, this));
                return false;
            }
        }

        /// <summary>
        /// Invokes the proper operation for this cmdlet.
        /// </summary>
        /// <returns></returns>
        private bool InvokeOperation()
        {
            var strErrorfull = string.Empty;
            var strError = string.Empty;
            var request = new SMCoreContracts.SDGetStorageConnectionRequest();
            request.SettingsToGet = this.cmdletSettingsToGet.ToArray();

            // Return all settings only if we are using the Name ParameterSet and
            // settings to get is not specified. All other parameter sets automatically
            // return the default setting.
            request.GetAllSettings = false;
            // Example: no arguments selects ByNameSet with zero selectors, so GetAllSettings
            // becomes true; -Name a,b sends two selectors with false; -DefaultSetting sends one
            // default selector with false.
            if (this.cmdletSettingsToGet.Count == 0 && String.Compare(this.ParameterSetName, "ByNameSet") == 0)
            {
                request.GetAllSettings = true;
            }

            this.WriteDebug("Request:");
            this.WriteDebug(string.Format(" GetAllSettings:   {0}", request.GetAllSettings));
            StorageConnectSettingCommon.WriteConnectSettings(this, Resources.SDResources.GETSDSTO_REQUESTING_24, request.SettingsToGet, false);
            // Starts as an empty response; the chosen back end replaces it.
            SMCoreContracts.SDGetStorageConnectionResponse response = new SMCoreContracts.SDGetStorageConnectionResponse();

            if (IsStandaloneMode())
            {
                this.WriteDebug("Standalone Mode. The SDW API will be invoked.");
                response = ServiceProviderFactory.ConfigurationServiceProvider.SDGetStorageConnection(request);
            }
            else
            {
                this.WriteDebug("Webservice Mode. The Webservice API will be invoked");
                using (var proxy = SdProxyFactory.GetConfigurationProxy(this.Host , Port))

                {
                    response = proxy.Proxy.SDGetStorageConnection(request);
                }
            }
            // The processed-settings summary is written before any error checks below.
            WriteGetResponse(response);

            SDAPIErrors error = (SDAPIErrors)response.Result.SDError;
            // NoSettingsConfigured is handled like success and reaches the empty-result check.
            // Other errors are only a verbose message for get-all or default requests, but stop
            // the cmdlet with the service's message for named requests.
            if ((SDAPIErrors.SDAPI_SUCCESS != error) && (SDAPIErrors.NoSettingsConfigured != error))
            {
                if (request.GetAllSettings == true)
                {
                    this.WriteVerbose(Resources.SDResources.CONFIG_STORAGE_CREDENTIALS_NONE);
                    return true;
                }
                if (this.DefaultSetting == true)
                {
                    this.WriteVerbose(Resources.SDResources.GETSDSTO_SETTINGSCO_25);
                    return true;
                }

                strError = Resources.SDResources.GETSDSTO_SETTINGSCO_25 + response.Result.Message;
                this.ThrowTerminatingError(new ErrorRecord(new Exception(strError), strError, ErrorCategory.InvalidData, this));
                return false;
            }

            // A null or empty result set is reported verbosely and still counts as success.
            if ((null == response.SettingsRetrieved) || (response.SettingsRetrieved.Count() <= 0))
            {
                this.WriteVerbose(Resources.SDResources.CONFIG_STORAGE_CREDENTIALS_NONE);
                return true;
            }

            foreach (SDConfigurationSettingResult result in response.SettingsRetrieved)
            {
                error = (SDAPIErrors)result.Result.SDError;
                // A setting that fails individually becomes a non-terminating DeviceError naming
                // its storage system, message and error-code text; the loop then moves on to the
                // next setting.
                if (SDAPIErrors.SDAPI_SUCCESS != error)
                {
                    strError = Resources.SDResources.GETSDSTO_FAILEDTORE_26;
                    strErrorfull = String.Format(
                            strError,
                            result.StorageConnectionSetting.GetStorageSystemNameDescription(),
                            result.Result.Message,
                            error.GetSDErrorCodeMessage());
                    this.WriteError(new ErrorRecord(new Exception(strErrorfull), strErrorfull, ErrorCategory.DeviceError, result.StorageConnectionSetting.GetStorageSystemNameDescription()));
                    continue;
                }

                // don't write excess output if all is not requested.
                if (this.DefaultSetting == false)
                {
                    if ((null != result.StorageConnectionSetting) && (true == result.StorageConnectionSetting.DefaultSetting))
                    {
                        this.WriteDebug("INFO: Default setting is not requested. Skip default setting!");
                        continue;
                    }
                }
                // The setting is handed to the shared helper with showObject set.
                StorageConnectSettingCommon.WriteConnectSetting(this, result.StorageConnectionSetting, showObject: true);
            }

            return true;
        }

        /// <summary>
        /// Writes the get response if an empty result is return a message is given.
        /// </summary>
        /// <param name="responseGet">Response Get.</param>
        private void WriteGetResponse(SDGetStorageConnectionResponse responseGet)
        {
            // A missing response or result only triggers a warning; execution then continues to
            // the shared helper.
            if (null == responseGet || null == responseGet.Result)
            {
                this.WriteWarning(Resources.SDResources.GETSDSTO_UNEXPECTED_27);
            }
            StorageConnectSettingCommon.WriteProcessedSettings(this, responseGet.Result, responseGet.SettingsRetrieved, ShowWarning: true);
        }

        /// <summary>
        /// initialize default valuse
        /// </summary>
        private void InitializeDefaultPropertyValues()
        {
            this.WriteDebug("Reseting to default property values");

            // Assigned through the property, which clears the backing field.
            Name = null;
            this.DefaultSetting = false;
            this.cmdletSettingsToGet = new List<SDConfigurationStorageConnectionSetting>();
        }
    }
}

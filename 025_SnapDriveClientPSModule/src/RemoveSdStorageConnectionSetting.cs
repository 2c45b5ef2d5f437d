/*
 * Implements the Remove-SdStorageConnectionSetting cmdlet, which deletes stored storage-system
 * connection settings by name, all at once, or just the default one, as chosen by the parameter
 * set. For each record, ProcessRecord calls ProcessRecordExec. That method first runs
 * ValidateInput to fill the shared cmdletSettingsToRemove list, then asks for confirmation through
 * ShouldProcess using GetTargetName, then calls InvokeOperation. InvokeOperation builds the
 * request from that list and the switches, sends it in-process or over a proxy channel, reports
 * the response, and writes per-setting errors or removed settings. ProcessRecord's finally block
 * resets the list and some parameters.
 */
using System;
using System.Management.Automation;
using System.Collections.Generic;
using System.Text;
using SnapDrive.Resources;
using SnapDrive.Proxy;
using SMCoreContracts;

using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.ServiceProviders;

namespace SnapDrive.Client.PSModule
{
    /// <summary>
    /// ConfirmImpact.High means ShouldProcess prompts under the default $ConfirmPreference of High
    /// unless -Confirm:$false is given.
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, "SdStorageConnectionSetting", SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.High, SupportsTransactions = false, DefaultParameterSetName = "ByNameSet")]
    [OutputType(new string[] { "SMCoreContracts.SDStorageConnectionSetting" })]
    public class RemoveSdStorageConnectionSetting : SdCmdlet
    {
        #region Parameter fields
        // Backing field for StorageSystem; read by ValidateInput and GetTargetName and set to null
        // after each record.
        private string[] storageControllerNames;
        private bool removeAllSettings;
        private bool hostOnly;
        private bool configureDefaultSettings;
        private bool passThru;
        // Backing field for LegacyContext; InvokeOperation inverts it into the request's
        // IsForwardRequest flag.
        private bool invokedBySnapDriveLegacy;
        #endregion

        #region Cmdlet parameters
        /// <summary>
        /// StorageControllers parameter
        /// </summary>
        [Alias(new string[] { "StorageControllerName", "Name" })]
        [Parameter(Mandatory = true, Position = 1, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, ParameterSetName = "ByNameSet", HelpMessage = "This specifies the StorageController or virtual storage server name(s) to remove settings for.")]
        [ValidateNotNullOrEmpty]
        public string[] StorageSystem
        {
            get { return storageControllerNames; }
            set { storageControllerNames = value; }
        }


        /// <summary>
        /// RemoveAll parameter
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, ParameterSetName = "ByAllSet", HelpMessage = "Indicates that all connection settings will be removed from the configuration repository.")]
        public SwitchParameter All
        {
            get { return removeAllSettings; }
            set { removeAllSettings = value; }
        }
        /// <summary>
        /// Indicates that the default connection setting is removed.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = false, ParameterSetName = "ByDefaultSet", HelpMessage = "Indicates the default connection setting will be removed")]
        public SwitchParameter DefaultSetting
        {
            // Only the ByDefaultSet parameter set carries this switch; ValidateInput checks the
            // set name, not this value.
            get { return configureDefaultSettings; }
            set { configureDefaultSettings = value; }
        }

        /// <summary>
        /// Remove the setting only on this node, not on the other cluster nodes
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "If specified, in case of cluster the storage system credentials will remove only in the specified node. It won't be pushed to all the nodes of the cluster ")]
        public SwitchParameter HostOnly
        {
            // Copied unchanged into the request's HostOnly flag.
            get { return hostOnly; }
            set { hostOnly = value; }
        }


        /// <summary>
        /// Turn on pass through mode (return objects that were removed)
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Indicates to output objects that were removed")]
        public SwitchParameter PassThru
        {
            // Passed to WriteConnectSetting for each successfully removed setting.
            get { return passThru; }
            set { passThru = value; }
        }

        /// <summary>
        /// Turn on context of SnapDriveLegacy module
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = false, HelpMessage = "For internal user only. Indicates that you are using SDCLI or the SnapDrive for Windows Microsoft Management Console to set storage connection.")]
        public SwitchParameter LegacyContext
        {
            get { return invokedBySnapDriveLegacy; }
            set { invokedBySnapDriveLegacy = value; }
        }

        #endregion
        #region PSCmdlet overrides
        /// <summary>
        /// Cmdlet process method
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                WriteDebug(string.Format("{0} ProcessRecord begin", MyCmdletNameBracketed));
                ProcessRecordExec();
                base.ProcessRecord();
            }
            finally
            {
                // Reset property values to their defaults.
                InitializeDefaultPropertyValues();

                WriteDebug(string.Format("{0} ProcessRecord end", MyCmdletNameBracketed));

                // Reported from finally, so the status message is written even after a terminating
                // error; it reads bOperationSuccess, which the failure paths set to false.
                WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }
        #endregion

        #region private validation functions
        /// <summary>
        /// Validates input before executing the command.
        /// </summary>
        private bool ValidateInput()
        {
            string strErrMsg = string.Empty;
            string strOperation = string.Empty;
            bool bRetVal = true;
            var validationLog = new List<String>();
            WriteDebug(string.Format("{0} validating input for set:{1}", MyCmdletNameBracketed, ParameterSetName));
            // Each parameter set builds its own setting objects: one per name for ByNameSet, one
            // empty setting for ByAllSet and one flagged DefaultSetting for ByDefaultSet.
            // ValidateInputSetting decides which of them are queued.
            if (ParameterSetName.Equals("ByNameSet", StringComparison.InvariantCultureIgnoreCase))
            {
              
                if (StorageSystem != null)
                {
                    // With StorageSystem = {"filer1", "filer2"}, two settings are built and
                    // queued, and bRetVal stays true because ValidateInputSetting returns true on
                    // every call.
                    foreach (var currentStorageSystemName in StorageSystem)
                    {
                        var storageConnectionSetting = new SDConfigurationStorageConnectionSetting()
                        {
                            Name = currentStorageSystemName,
                        };
                        bRetVal &= ValidateInputSetting(validationLog, storageConnectionSetting);
                    }
                }
            }
            else if (ParameterSetName.Equals("ByAllSet", StringComparison.InvariantCultureIgnoreCase))
            {
                var storageConnectionSetting = new SDConfigurationStorageConnectionSetting();
                // The empty setting for ByAllSet is not queued; the request's RemoveAllSettings
                // flag covers this case instead.
                bRetVal = ValidateInputSetting(validationLog, storageConnectionSetting);
            }
            else if (ParameterSetName.Equals("ByDefaultSet", StringComparison.InvariantCultureIgnoreCase))
            {
                // If ByDefaultSet, validate default credentials setting
                var storageConnectionSetting = new SDConfigurationStorageConnectionSetting() { DefaultSetting = true };
                bRetVal = ValidateInputSetting(validationLog, storageConnectionSetting);
            }

            return bRetVal;
        }
        /// <summary>
        /// Populates the list of connection settings that are to be removed.
        /// </summary>
        private bool ValidateInputSetting(List<string> validationLog, SDConfigurationStorageConnectionSetting setting)
        {
            var bRetVal = true;
            validationLog.Clear(); // this string contains information about validation errors

            // Only ByDefaultSet and ByNameSet queue the setting; any other set, including
            // ByAllSet, leaves cmdletSettingsToRemove unchanged.
            if (ParameterSetName.Equals("ByDefaultSet", StringComparison.InvariantCultureIgnoreCase)) // If ByDefaultSet, validate default credentials setting
            {
                cmdletSettingsToRemove.Add(setting);
            }
            else if (! ParameterSetName.Equals("ByAllSet", StringComparison.InvariantCultureIgnoreCase) 
                    && ParameterSetName.Equals("ByNameSet", StringComparison.InvariantCultureIgnoreCase))
            {
                cmdletSettingsToRemove.Add(setting);
            }

            return bRetVal;
        }
        #endregion

        #region Private methods for cmdlet operation        
        /// <summary>
        /// Cmdlet process method
        /// </summary>
        private bool ProcessRecordExec()
        {
            string strErrMsg = string.Empty;
            string strOperation = string.Empty;
            try
            {
                // Must run before GetTargetName, which for ByDefaultSet reads the first queued
                // setting.
                ValidateInput();

                WriteDebug(string.Format("Proceeding with {0} after input validation", MyCmdletNameBracketed));
                ShouldProcessReason shouldProcessReason = ShouldProcessReason.None;
                strOperation = SDResources.REMOVESD_0STORAGECO_55;
                // The target text fills the prompt; for example, names filer1 and filer2 give
                // "filer1, filer2" as the {0} argument.
                strErrMsg = string.Format(strOperation, GetTargetName());
                // Declining the prompt, or running with -WhatIf, returns here before any request
                // is built, so nothing is removed.
                if (!ShouldProcess(strErrMsg, strErrMsg + SDResources.REMOVESD_DOYOUWANTT_56, MyCmdletName, out shouldProcessReason))
                {
                    WriteDebug(string.Format("Should process returned false for reason: {0}", shouldProcessReason));
                    return false; // for UI support, when user selectes n/No
                }

                WriteDebug(string.Format("Proceeding with {0} after confirmation", MyCmdletNameBracketed));
                // Invoke the CmdLet by using right service provider

                if (!InvokeOperation())
                {
                    // Cleared before throwing so the finally block in ProcessRecord reports
                    // failure.
                    bOperationSuccess = false;
                    strOperation = SDResources.GETSDSTO_THE0OPERAT_20 + SDResources.GETSDSTO_THELOGSWIN_21;
                    strErrMsg = string.Format(strOperation, MyCmdletName);
                    ThrowTerminatingError(new ErrorRecord(new Exception(strErrMsg), strErrMsg, ErrorCategory.OpenError, this));
                    return false;
                }

                WriteDebug("Invoke successful.");

                // Done with the cmdlet operation
                return true;
            }
            catch (Exception err)
            {
                bOperationSuccess = false;
                strOperation = SDResources.GETSDSTO_ANERROROCC_22 + SDResources.GETSDSTO_REPORTSLOG_23;
                // The format takes the cmdlet name and err.ToString(), so the full exception text
                // ends up in both the debug stream and the error record.
                strErrMsg = string.Format(strOperation, MyCmdletName, err.ToString());
                WriteDebug(strErrMsg);
                ThrowTerminatingError(new ErrorRecord(new Exception(strErrMsg), strErrMsg, ErrorCategory.OpenError, this));
                return false;
            }
        }
        /// <summary>
        /// Remove the storage connection setting according to the right Operation Mode
        /// </summary>
        /// <returns></returns>
        private bool InvokeOperation()
        {
            string strErrMsg = string.Empty;
            string strOperation = string.Empty;

            // Create the request to perform the remove operation.
            SDRemoveStorageConnectionRequest request = new SDRemoveStorageConnectionRequest();
            request.HostOnly = HostOnly;
            // LegacyContext given yields IsForwardRequest false; LegacyContext absent yields true.
            request.IsForwardRequest = (LegacyContext) ? false : true;
            // ToArray takes a copy of the queued settings; for ByAllSet nothing was queued, so the
            // array is empty.
            request.SettingsToRemove = cmdletSettingsToRemove.ToArray();
            request.RemoveAllSettings = false;

            // String.Compare with no options compares case-sensitively, so only the exact name
            // ByAllSet switches the request to remove-all mode.
            if( 0 == String.Compare(ParameterSetName,"ByAllSet") )
            {
                cmdletSettingsToRemove.Clear();
                request.RemoveAllSettings = true;
            }

            WriteDebug(string.Format("  RemoveAllSettings:{0}", request.RemoveAllSettings));
            // Echoes the requested settings before the call; the last argument is false here and
            // true in WriteRemoveResponse.
            StorageConnectSettingCommon.WriteConnectSettings(this,
                SDResources.REMOVESD_REQUESTING_57,
                request.SettingsToRemove,
                false);

            // Invoke the remove operation. If connected to a remote WCF endpoint,
            // the remove operation is performed via a WCF operation, otherwise it
            // is performed locally in-process.
            SDRemoveStorageConnectionResponse responseRemove = new SDRemoveStorageConnectionResponse();
            // Standalone mode calls the configuration provider in-process; otherwise the request
            // goes through a channel to Host and Port, which the using block disposes after the
            // call.
            if (IsStandaloneMode())
            {
                WriteDebug("Standalone Mode. The SDW API will be invoked.");
                var configurationProvider = ServiceProviderFactory.ConfigurationServiceProvider;
                responseRemove = configurationProvider.SDRemoveStorageConnection(request);
             }
            else
            {
                WriteDebug("Webservice Mode. The Webservice API will be invoked");
                using (SdChannel<SDConfiguraitonChannel> configurationProxy = SdProxyFactory.GetConfigurationProxy(Host, Port))
                {
                    responseRemove = configurationProxy.Proxy.SDRemoveStorageConnection(request);
                }
            }

            // Called before the result check, so processed settings and the service result are
            // reported even when the overall call failed.
            WriteRemoveResponse(responseRemove);

            // SuccessRebootRequired is treated like success, so per-setting results are still
            // walked and written below.
            if (responseRemove.Result.SDError != (int)SMCoreContracts.SDAPIErrors.SDAPI_SUCCESS && 
                (int)SDAPIErrors.SuccessRebootRequired != responseRemove.Result.SDError 
                )
            {
                bOperationSuccess = false;
                strOperation = SDResources.REMOVESD_SETTINGSCO_58;
                var error = this.MyCmdletNameBracketed + strOperation + responseRemove.Result.Message;
                // The exception message is the bare resource text, while the error id carries the
                // cmdlet name and the service message; the category is InvalidData.
                ThrowTerminatingError(new ErrorRecord(new Exception(strOperation), error, ErrorCategory.InvalidData, this));
                return false;
            }

            // Per-setting failures become non-terminating errors, so one failed controller does
            // not stop the rest from being reported.
            foreach (SDConfigurationSettingResult settingResponse in responseRemove.SettingsRemoved)
            {
                if( settingResponse.Result.SDError != (int)SDAPIErrors.SDAPI_SUCCESS )
                {
                    bOperationSuccess = false;
                    strOperation = SDResources.REMOVESD_FAILEDTORE_59;
                    strErrMsg = string.Format(strOperation,
                    settingResponse.StorageConnectionSetting.GetStorageSystemNameDescription(),
                    settingResponse.Result.Message, 
                    ((SDAPIErrors)settingResponse.Result.SDError).GetSDErrorCodeMessage());
                    // The target object of the error record is the storage system description,
                    // which lets callers tell which setting failed.
                    WriteError(new ErrorRecord(new Exception(strErrMsg), strErrMsg, ErrorCategory.DeviceError, settingResponse.StorageConnectionSetting.GetStorageSystemNameDescription()));
                }
                else 
                {
                    // Successful removals go to WriteConnectSetting along with PassThru.
                    StorageConnectSettingCommon.WriteConnectSetting(this, settingResponse.StorageConnectionSetting, PassThru);
                }
            }
            // Done with the cmdlet operation
            return true;
        }
        /// <summary>
        /// Gets the name of the target system that settings will be removed from
        /// </summary>
        /// <returns></returns>
        private string GetTargetName()
        {
            StringBuilder outputTargetName = new StringBuilder();
            if (StorageSystem != null && StorageSystem.Length > 0)
            {
                foreach (string currentSystemName in StorageSystem)
                {
                    // A separator is added only once the builder holds something, so {"a", "b"}
                    // gives "a, b" with no leading comma.
                    if (outputTargetName.Length > 0)
                        outputTargetName.Append(", ");
                    // Null or empty names are shown as <default>.
                    if (! string.IsNullOrEmpty(currentSystemName))
                        outputTargetName.Append(currentSystemName);
                    else
                        outputTargetName.Append("<default>");
                }
            }

            // The joined names are built for every set but returned only when the set is neither
            // ByAllSet nor ByDefaultSet.
            if (ParameterSetName.Equals("ByAllSet", StringComparison.InvariantCultureIgnoreCase))
            {
                return SDResources.REMOVESD_ALL_60;
            }
            else if (ParameterSetName.Equals("ByDefaultSet", StringComparison.InvariantCultureIgnoreCase))
            {
                // Reads the setting that ValidateInput queued for ByDefaultSet, so ValidateInput
                // must have run first.
                return cmdletSettingsToRemove[0].GetStorageSystemNameDescription();
            }
            return outputTargetName.ToString();
        }
        /// <summary>
        /// Remove Response Method
        /// </summary>
        private void WriteRemoveResponse(SDRemoveStorageConnectionResponse responseRemove)
        {
            // A missing response or result only produces a warning and returns, so nothing else is
            // written for it here.
            if (responseRemove == null || responseRemove.Result == null)
            {
                WriteWarning(SDResources.REMOVESD_UNEXPECTED_61);                
                return;
            }

            // Output a list of the settings that were processed by the service
            // as well as the overall response from the service.
            StorageConnectSettingCommon.WriteProcessedSettings(this,
                    responseRemove.Result, responseRemove.SettingsRemoved, true);
            return;
        }
        #endregion
        #region Private fields
        /// <summary>
        /// Resets the cmdlet properties to their default values
        /// </summary>
        private void InitializeDefaultPropertyValues()
        {
            WriteDebug("Reseting to default property values");

            // reset cmdlet parameters to default
            StorageSystem = null;
            // Only StorageSystem, DefaultSetting and the queued list are reset; All, HostOnly,
            // PassThru and LegacyContext keep whatever value was bound.
            DefaultSetting = false;
            // A fresh list is created so that settings queued for one pipeline record are not sent
            // again with the next one.
            cmdletSettingsToRemove = new List<SDConfigurationStorageConnectionSetting>();
        }

        private List<SDConfigurationStorageConnectionSetting> cmdletSettingsToRemove = new List<SDConfigurationStorageConnectionSetting>();
        // Starts true and is only ever set to false, on a failure path; ProcessRecord's finally
        // block reports its value.
        private bool bOperationSuccess = true;
        #endregion
    }
}

/*
 * Disconnects one host file system, named by Path, through a provisioning request that holds a
 * single StorageDisconnectParams entry. ProcessRecord confirms with ShouldProcess, builds the
 * request, and sends it in-process, through the SMS web API, or through a service channel, using
 * the same mode order as the other cmdlets. It then checks the reply: success logs each
 * disconnected file system, and failure writes a non-terminating error. The bOperationSuccess
 * field records whether anything failed, and the finally block reports it for every record that
 * gets past the confirmation step.
 */
namespace SnapDrive.Client.PSModule
{
    using System;
    using System.Linq;
    using System.Management.Automation;
    using System.Net.Http;

    using SMCoreContracts;
    using SnapDrive.Client.Constants;
    using SnapDrive.Pelnetia.Common.Configuration;
    using SnapDrive.Proxy;
    using SnapDrive.Pelnetia.ServiceProviders;

    /// <summary>
    /// With Medium impact, -Confirm and -WhatIf apply, but no prompt appears under the default High
    /// ConfirmPreference.
    /// </summary>
    [CmdletAttribute(Constants.Cmdlet.Disconnect, Constants.CmdletNoun.SdStorage, SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.Medium)]
    [OutputType(new string[] { "SMCoreContracts.SDFileSystem" })]
    public class DisconnectSdStorage : SdCmdlet
    {
        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = ParameterHelpMessage.Path)]
        [Alias(Constants.ParameterAlias.MountPoint)]  // For backward compatibility
        public string Path { get; set; }

        // When this switch is set, the disconnect skips the check for volume mount points on the
        // path, and a verbose warning says they will become inaccessible.
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = ParameterHelpMessage.IgnoreVolumeMountPoint)]
        [Alias(Constants.ParameterAlias.ForceDisconnect, Constants.ParameterAlias.IgnoreVMP)]  // For backward compatibility
        public SwitchParameter IgnoreVolumeMountPoint { get; set; }

        // This flag starts true, and any failure sets it false. Nothing resets it, so once one
        // piped record fails, later records also report failure.
        private bool bOperationSuccess = true;

        protected override void BeginProcessing()
        {
            WriteDebug(String.Format(Constants.Message.CmdletBeginProcessing, MyCmdletName));
            base.BeginProcessing();
        }

        protected override void ProcessRecord()
        {
            // If ShouldProcess declines, the method returns before the try block, so no status
            // message is written.
            if (!ShouldProcess(Path))
            {
                return;
            }

            try
            {
                SDProvisionDisconnectStorageResponse provisionResponse = null;

                SDProvisionDisconnectStorageRequest provisionRequest = new SDProvisionDisconnectStorageRequest();

                StorageDisconnectParams storageParam = new StorageDisconnectParams();
                storageParam.FileSystemName = Path;

                // The request takes an array, but this cmdlet always sends exactly one entry per
                // record.
                provisionRequest.StorageDisconnectParams = new StorageDisconnectParams[] { storageParam };

                // The implicit conversion from SwitchParameter gives false when the switch is
                // absent.
                provisionRequest.IgnorePathContainVMPCheck = IgnoreVolumeMountPoint;

                if (IgnoreVolumeMountPoint)
                {
                    WriteVerbose("The volume mount point(s) residing on this LUN will be inaccessible.");
                }

                WriteVerbose("Disconnecting disk , please wait ..");

                if (IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    provisionResponse = ServiceProviderFactory.SDProvisioningServiceProvider.SDProvisionDisconnectStorage(provisionRequest);
                }
                else if (!string.IsNullOrEmpty(SMSession))
                {
                    // SMS mode calls SetHostName(request) on the request before it goes to the web
                    // proxy.
                    SetHostName(provisionRequest);
                    WriteDebug("SMS Web API mode. The Web API will be invoked.");
                    SMSWebAPIProxy<SDProvisionDisconnectStorageRequest, SDProvisionDisconnectStorageResponse> webProxy =
                        new SMSWebAPIProxy<SDProvisionDisconnectStorageRequest, SDProvisionDisconnectStorageResponse>(SMSession);
                    provisionResponse = webProxy.DisConnectDisk(provisionRequest);
                }
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    using (SdChannel<SDProvision_v1_1Channel> provisioningProxy = SdProxyFactory.GetSDProvision_v1_1_Proxy(this.Host, Port))
                    {
                        provisionResponse = provisioningProxy.Proxy.SDProvisionDisconnectStorage(provisionRequest);
                    }
                }

                // Success needs four things: a Message, a success code, a non-null
                // DisconnectedStorage, and at least one entry in it. A success code with an empty
                // list still counts as a failure.
                if (null != provisionResponse.Message && provisionResponse.Message.SDError == (int)SDAPIErrors.SDAPI_SUCCESS && null != provisionResponse.DisconnectedStorage && provisionResponse.DisconnectedStorage.Count() > 0)
                {
                    foreach (ConnectedStorage storage in provisionResponse.DisconnectedStorage)
                    {
                        // Entries without a HostFileSystem are skipped silently.
                        if (null != storage.HostFileSystem)
                        {
                            this.WriteVerbose(string.Format("File system disconnected: {0}", storage.HostFileSystem.FileSystemIdentifier));
                        }
                    }
                }
                else
                {
                    // A generic text is used unless the reply carries a non-empty message.
                    string error = "Failed to disconnect disk";
                    if (null != provisionResponse.Message && !string.IsNullOrEmpty(provisionResponse.Message.Message))
                        error = provisionResponse.Message.Message;

                    bOperationSuccess = false;
                    // WriteError is non-terminating, so a pipeline of paths continues to the next
                    // record.
                    WriteError(new ErrorRecord(new Exception(error), "Error", ErrorCategory.InvalidResult, this));
                }
                base.ProcessRecord();
            }
            catch (System.Exception e)
            {
                bOperationSuccess = false;
                // The exception is rewrapped with only its message text. The fixed error id here
                // says "connect" even though the operation is a disconnect.
                ThrowTerminatingError(new ErrorRecord(new Exception(e.Message), "Failed to connect disk", ErrorCategory.InvalidResult, this));
            }
            finally
            {
                // This runs after both the success path and the error path, including after a
                // terminating error is thrown.
                WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }

        protected override void EndProcessing()
        {
            WriteDebug(string.Format(Constants.Message.CmdletEndProcessing, MyCmdletName));
            base.EndProcessing();
        }
    }
}

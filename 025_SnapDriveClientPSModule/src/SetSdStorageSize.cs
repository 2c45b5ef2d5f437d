/*
 * Implements a PowerShell cmdlet that changes the size of the raw disk, partition and NTFS
 * filesystem behind one mount path, using the Size value, and writes the resulting filesystem as a
 * display object. ProcessRecord first parses Size into the request's ExpandSize and then asks
 * ShouldProcess for confirmation. It then calls one of three transports in order: the standalone
 * provider, the Web API when SMSession is non-empty, and otherwise a channel to Host and Port. A
 * zero SDError in resp.Message produces output and the status message. A nonzero code or a null
 * Message writes a non-terminating error, and any exception becomes a terminating error.
 */
using System;
using System.Management.Automation;
using SnapDrive.Proxy;
using SnapDrive.Pelnetia.ServiceProviders;
using SnapDrive.HostUtilities;
using SnapDrive.Pelnetia.Common.Logging;
using SMCoreContracts;
using resources = SnapDrive.Resources.SDResources;

namespace SnapDrive.Client.PSModule
{
    [Cmdlet(VerbsCommon.Set, "SdStorageSize", SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.High)]
    [OutputType(typeof(SDFileSystem))]
    public class SetSdStorageSize : SdCmdlet
    {
        [Parameter(ValueFromPipelineByPropertyName = true, Mandatory = true, HelpMessage = "Drive letter or mount point of the filesystem to be resized")]
        [Alias("MountPoint")]
        public String Path { get; set; }

        /// <summary>
        /// Kept as text and parsed by GeneralUtilities.ParseDataSize. Parsing happens before the
        /// ShouldProcess prompt, so any exception it raises ends the cmdlet before the user is
        /// asked.
        /// </summary>
        [Parameter(Mandatory = true, HelpMessage = "Size to expand or shrink disk.")]
        public String Size { get; set; }

        /// <summary>
        /// Read only on the success branch. The branches that set it false write an error and no
        /// status message. The field keeps its value across ProcessRecord calls for piped input.
        /// </summary>
        private Boolean bOperationSuccess = true;   //This variable will be set to false when there is an exception in the code
        protected override void BeginProcessing()
        {
            WriteDebug(String.Format("{0} begin processing", MyCmdletName));
            base.BeginProcessing();
        }

        protected override void ProcessRecord()
        {
            try
            {
                SDProvisionExpandStorageResponse resp = null;
                SDProvisionExpandStorageRequest req = new SDProvisionExpandStorageRequest();
                StorageExpandParams paraStorageExpand = new StorageExpandParams();

                paraStorageExpand.MountPath = this.Path;
                // size is passed by value, so the call cannot change it and only the return value
                // is used.
                long size = 0;
				// The returned value is cast to UInt64 for the request, and ExpandSizeSpecified is
				// set alongside it to mark the value as present.
				paraStorageExpand.ExpandSize = (UInt64)GeneralUtilities.ParseDataSize(Size,size);
                paraStorageExpand.ExpandSizeSpecified = true;

                req.StorageExpandParams = paraStorageExpand;

                // With -WhatIf, or when the user declines the prompt, nothing is sent and no
                // output or status message is written.
                if (!ShouldProcess(this.Path))
                    return;

                WriteVerbose("The following tasks will be performed:");
                WriteVerbose("1. Expand or Shrink raw disk ");
                WriteVerbose("2. Expand or Shrink partition ");
                WriteVerbose("3. Expand or Shrink NTFS filesystem on disk ");
                WriteVerbose("Please wait ..");

                if (IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    resp = SnapDrive.Pelnetia.ServiceProviders.ServiceProviderFactory.SDProvisioningServiceProvider.SDProvisionExpandStorage(req);

                }                    
                else if (!String.IsNullOrEmpty(SMSession))
                {
                    // Only the Web API path stamps the host name, and it calls SizeDisk instead of
                    // SDProvisionExpandStorage.
                    SetHostName(req);
                    WriteDebug("SMS Web API mode. The Web API will be invoked.");
                    SMSWebAPIProxy<SDProvisionExpandStorageRequest, SDProvisionExpandStorageResponse> SMProxy = 
                        new SMSWebAPIProxy<SDProvisionExpandStorageRequest, SDProvisionExpandStorageResponse>(SMSession);
                    resp = SMProxy.SizeDisk(req);

                }
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    using (SdChannel<SDProvision_v1_1Channel> client = SdProxyFactory.GetSDProvision_v1_1_Proxy(Host, Port))
                    {
                        resp = client.Proxy.SDProvisionExpandStorage(req);
                    }
                }

                // Check if the service returned success
                if (resp.Message != null)
                {
                    // Success needs both a non-null Message and an SDError of 0.
                    // ExpandedStorage.HostFileSystem is then wrapped for display.
                    if (resp.Message.SDError == 0)
                    {
                        WriteObject(new SDFileSystemForDisplay(resp.ExpandedStorage.HostFileSystem));
                        WriteVerbose("Disk resized successfully");
                        WriteVerboseOperationStatusMessage(bOperationSuccess);
                    }
                    else
                    {
                        string strErrorMesg = "Failed to resize disk. ";
                        if (!String.IsNullOrEmpty(resp.Message.Message))
                            strErrorMesg += resp.Message.Message;
                        // @strErrorMesg is the C# verbatim-identifier form of the same variable.
                        WriteError(new ErrorRecord(new Exception(@strErrorMesg), "Resize Error", ErrorCategory.InvalidResult, this));
                    }
                }
                else
                {
                    bOperationSuccess = false;
                    WriteError(new ErrorRecord(new Exception("Failed to resize disk"), "Unknown Error", ErrorCategory.InvalidResult, this));
                }

                base.ProcessRecord();
            }
            catch (Exception e)
            {
                bOperationSuccess = false;
                // Only the message survives. With no finally block here, a terminating error
                // writes no status message.
                ThrowTerminatingError(new ErrorRecord(new Exception(e.Message), "Failed to resize disk", ErrorCategory.InvalidResult, this));
            }
        }

        protected override void EndProcessing()
        {
            WriteDebug(String.Format("{0} end processing", MyCmdletName));
            base.EndProcessing();
        }
    }
}

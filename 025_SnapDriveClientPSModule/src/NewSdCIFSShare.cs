/*
 * Implements the New-SdSMBShare cmdlet, which copies its bound parameters into a
 * ProvisionCIFSShareRequest and sends it to the provisioning service by one of three routes.
 * Standalone mode uses the in-process provider, a set SMSession uses an SMSWebAPIProxy, and any
 * other case uses a provisioning proxy to Host. On success the returned share is written to the
 * pipeline after its 'continuously_available' property is respelled with a hyphen. A failure
 * result becomes a non-terminating error and an exception becomes a terminating one. Both clear
 * bOperationSuccess, which the finally block reports through WriteVerboseOperationStatusMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.ServiceProviders;
using SnapDrive.Proxy;
using SnapDrive.Resources;
using SMCoreContracts;

namespace SnapDrive.Client.PSModule
{
    /// <summary>
    /// ByCIFSServer is the default set, so PowerShell binds that set when neither CIFSServer nor
    /// StorageSystem is given.
    /// </summary>
    [Cmdlet(
    VerbsCommon.New,
    "SdSMBShare",
    SupportsShouldProcess = true,
    SupportsTransactions = false,
    ConfirmImpact = ConfirmImpact.Medium,
    DefaultParameterSetName = @"ByCIFSServer")]
    [OutputType(new string[] { "SMCoreContracts.SDCIFSShare" })]
    public class NewSdCIFSShare : SdCmdlet
    {
        #region ParametersDefinition

        // The cmdlet does not check the characters listed in the help text; Name is copied to the
        // request as given, null when unbound.
        [Parameter(
        Mandatory = false,
        Position = 0,
        ValueFromPipelineByPropertyName = true,
        HelpMessage = "The name of the CIFS share. The CIFS share name is a UTF-8 string with the following characters being illegal: control characters from 0x00 to 0x1F, both inclusive, 0x22 (double quotes) and the characters \\/[]:|<>+=;,?")]
        [Alias("Share")]
        public string Name { get; set; }

        [Parameter(
        Mandatory = false,
        Position = 1,
        ValueFromPipelineByPropertyName = true,
        HelpMessage = @"The file system path that is shared through this CIFS share.")]
        [Alias("JunctionPath")]
        public string Path { get; set; }

        // StorageSystem and CIFSServer are in separate parameter sets, so at most one is bound;
        // ProcessRecord copies both into the request, and the unbound one goes as null.
        [Parameter(ParameterSetName = "ByStorageSystem", Position = 2, Mandatory = false,
        ValueFromPipelineByPropertyName = true,
        HelpMessage = @"The virtual storage server for provisioning the SMB share. The virtual storage server should already have CIFS server configured. It does not have to be specified if CIFS server is qualified.")]
        [Alias("Vserver")]
        public string StorageSystem { get; set; }


        [Parameter(ParameterSetName = "ByCIFSServer", Position = 2, Mandatory = false,
        ValueFromPipelineByPropertyName = true,
        HelpMessage =
        @"The SMB server for provisioning the share.")]
        [Alias("fileserver")]
        public string CIFSServer { get; set; }

        [Parameter(
        Mandatory = false,
        ValueFromPipelineByPropertyName = true,
        HelpMessage = @"The name of the provisioning template. The path to the template also should be qualified if the template resides in a folder other than SnapDrive 'provisioning_templates' folder")]
        [Alias("Template")]
        public string TemplateName { get; set; }

        // ValidateSet also admits 'continuously-available', which the help text leaves out; the
        // underscore spelling returned in the response is rewritten to this hyphenated form.
        [Parameter(
        ValueFromPipelineByPropertyName = true,
        HelpMessage = "The list of properties for this CIFS share. Possible values: \"oplocks\", \"browsable\", \"showsnapshot\", \"changenotify\", \"homedirectory\", \"attributecache\"")]
        [ValidateSet("oplocks", "browsable", "showsnapshot", "changenotify", "homedirectory", "attributecache", "continuously-available")]
        public string[] ShareProperties { get; set; }

        [Parameter(
        ValueFromPipelineByPropertyName = true,
        HelpMessage = "This flag controls whether the symlinks under this shared directory are hidden (option 'hide'), accessible (option 'enable') or are accessible as read-only (option 'read-only' along with option 'enable'). Possible values: \"enable\", \"hide\", \"read_only\"")]
        [ValidateSet("enable", "hide", "read_only")]
        public string[] SymlinkProperties { get; set; }

        // ValidateRange checks the decimal integer from 0 to 777, not each digit; the value
        // reaches the request unchanged, and null leaves it unset.
        [Parameter(
        ValueFromPipelineByPropertyName = true,
        HelpMessage = @"The value of this field controls the file mode creation mask for the CIFS share in qtrees with UNIX or Mixed security styles. The mask restricts the initial permissions setting of a newly created file. The input value is a numeric mode comprising of one to three octal digits (0-7), derived by adding up the bits with values 4, 2, and 1. The first digit selects permissions for the user who owns the file: read (4), write (2), and execute (1); the second selects permissions for other users in the file's group, with the same values; and the third for other users not in the file's group, with the same values.")]
        [ValidateRange(0, 777)]
        public int? FileUmask { get; set; }

        [Parameter(
        ValueFromPipelineByPropertyName = true,
        HelpMessage = @"The value of this field controls the file mode creation mask for the CIFS share in qtrees with UNIX or Mixed security styles. The mask restricts the initial permissions setting of a newly created directory. The input value is a numeric mode comprising of one to three octal digits (0-7), derived by adding up the bits with values 4, 2, and 1. The first digit selects permissions for the user who owns the file: read (4), write (2), and execute (1); the second selects permissions for other users in the file's group, with the same values; and the third for other users not in the file's group, with the same values.")]
        [ValidateRange(0, 777)]
        public int? DirUmask { get; set; }

        [Parameter(
        ValueFromPipelineByPropertyName = true,
        HelpMessage = "This string gives a description of the CIFS share. CIFS clients see this description when browsing the virtual storage server's CIFS shares.")]
        public string Comment { get; set; }

        // No range attribute is applied, so the help text's 1 to 86400 limit is not checked by the
        // cmdlet; null leaves the field unset in the request.
        [Parameter(
        ValueFromPipelineByPropertyName = true,
        HelpMessage = @"The lifetime of an entry in the file attribute cache, in seconds. This value is used if the share has the 'attributecache' property set, which improves the performance of certain metadata operations in common workloads. The default is 10 seconds. Raising this value may improve performance, but the likelihood that stale metadata will be served increases as well. The value of this field must be in the range of 1 to 86400.")]
        public int? AttributeCacheTtl { get; set; }

        [Parameter(
        ValueFromPipelineByPropertyName = true,
        HelpMessage = "The user or group name for which the permissions are listed.")]
        public string UserOrGroup { get; set; }

        [Parameter(
        ValueFromPipelineByPropertyName = true,
        HelpMessage = "The access rights that the user or group has on the defined CIFS share. Possible values: \"no_access\", \"read\", \"change\", \"full_control\".")]
        public string Permission { get; set; }

        #endregion

        #region Cmdlet overrides
        // BeginProcessing and EndProcessing add debug tracing around the base behavior and nothing
        // else.
        protected override void BeginProcessing()
        {
            WriteDebug(string.Format("{0} begin processing", MyCmdletName));
            base.BeginProcessing();
        }

        protected override void ProcessRecord()
        {
            try
            {
                // Note: 
                // Currently, SnapDrive does not support the _Permission_s_ secondary parameter. Therefore,
                // in this version of SnapDrive CmdLets, the Users and Permission secondary inputs are also not supported.
                var createCifsShareRequest = new ProvisionCIFSShareRequest();
                // Each parameter is copied as bound, so every unbound scalar parameter reaches the
                // request as null.
                createCifsShareRequest.Template = TemplateName;
                createCifsShareRequest.CIFSShareInfo = new CIFSShareSettings();
                createCifsShareRequest.CIFSShareInfo.AttributeCacheTtl = AttributeCacheTtl;
                createCifsShareRequest.CIFSShareInfo.CIFSServer = CIFSServer;
                createCifsShareRequest.CIFSShareInfo.Comment = Comment;
                createCifsShareRequest.CIFSShareInfo.DirUmask = DirUmask;

                createCifsShareRequest.CIFSShareInfo.FileUmask = FileUmask;
                createCifsShareRequest.CIFSShareInfo.Name = Name;
                createCifsShareRequest.CIFSShareInfo.Path = Path;
                // The property lists are set only when non-empty, so an empty array leaves the
                // request's list as CIFSShareSettings initializes it.
                if ((ShareProperties != null) && (ShareProperties.Count() > 0))
                    createCifsShareRequest.CIFSShareInfo.ShareProperties = new List<string>(ShareProperties);
                createCifsShareRequest.CIFSShareInfo.StorageSystem = StorageSystem;
                if ((SymlinkProperties != null) && (SymlinkProperties.Count() > 0))
                    createCifsShareRequest.CIFSShareInfo.SymlinkProperties = new List<string>(SymlinkProperties);

                WriteVerbose(SDResources.NEWSDCIF_CREATINGCI_33);

                ProvisionCIFSShareResponse createShareResponse = null;

                if (IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    createShareResponse = ServiceProviderFactory.ProvisioningServiceProvider.ProvisionCIFSShare(createCifsShareRequest);
                }
                else if (!String.IsNullOrEmpty(SMSession))
                {
                    // Only the SMS web API route calls SetHostName on the request before sending
                    // it.
                    SetHostName(createCifsShareRequest);
                    WriteDebug("SMS Web API mode. The Web API will be invoked.");
                    var Client = new SMSWebAPIProxy<ProvisionCIFSShareRequest, ProvisionCIFSShareResponse>(SMSession);
                    createShareResponse = Client.ProvisionCIFSShare(createCifsShareRequest);
                }
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    // The proxy channel is disposed by the using block as soon as the provisioning
                    // call returns or throws.
                    using (var sdProxyChannel = SdProxyFactory.GetProvisioningManagementProxy(Host))
                    {
                        createShareResponse = sdProxyChannel.Proxy.ProvisionCIFSShare(createCifsShareRequest);
                    }
                }

                // On success the share is written only when one was returned; a Success result
                // with no Share writes nothing.
                if (createShareResponse.Result.SDError == SDError.Success)
                {
                    if (createShareResponse.Share != null)
                    {
                        // 'continuously_available' is swapped for the hyphenated spelling that
                        // ShareProperties accepts. For example,
                        // ['browsable','continuously_available'] becomes
                        // ['browsable','continuously-available'], with the renamed entry moved to
                        // the end; Remove drops only the first match.
                        if (createShareResponse.Share.ShareProperties.Contains("continuously_available"))
                        {
                            List<string> shareProperties = createShareResponse.Share.ShareProperties.ToList<string>();
                            shareProperties.Remove("continuously_available");
                            shareProperties.Add("continuously-available");
                            createShareResponse.Share.ShareProperties = shareProperties.ToArray();
                        }
                        WriteObject(createShareResponse.Share);
                    }
                }
                else
                {
                    // A failure result is written as a non-terminating error whose error id is the
                    // SDError name and whose text is the service message.
                    bOperationSuccess = false;
                    WriteError(new ErrorRecord(new Exception(createShareResponse.Result.Message), createShareResponse.Result.SDError.ToString(), ErrorCategory.InvalidResult, this));
                }



                base.ProcessRecord();
            }
            catch (Exception csCreathisException)
            {
                // The exception is re-raised as a terminating error that keeps only its message,
                // under the resource-defined error id.
                bOperationSuccess = false;
                ThrowTerminatingError(new ErrorRecord(new Exception(csCreathisException.Message), SDResources.NEWSDCIF_CIFSSHAREC_35, ErrorCategory.InvalidResult, this));
            }
            finally
            {
                // The finally block runs on both success and exception, so a status message is
                // written even when ThrowTerminatingError ended the record.
                WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }
        // Starts true for each cmdlet instance and is only ever cleared, so after one record
        // fails, every later pipeline record also reports failure.
        private bool bOperationSuccess = true;


        protected override void EndProcessing()
        {
            WriteDebug(string.Format("{0} end processing", MyCmdletName));
            base.EndProcessing();
        }
        #endregion
    } // class
} // namespace

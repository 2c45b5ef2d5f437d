/*
 * Implements a PowerShell cmdlet that asks for a SnapMirror update on one relationship, identified
 * either by a path resolved to a storage resource or by a source storage system and volume plus an
 * optional destination pair. ProcessRecord builds one SDSnapmirrorUpdateRequest and sends it
 * either to the in-process service provider or over a web service proxy channel, depending on
 * standalone mode. A nonzero error code in the response becomes a non-terminating error. Status
 * entries are written to the pipeline only when they carry a relationship. The bOperationSuccess
 * flag is cleared by either failure path and read in the finally block to report the outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using SMCoreContracts;
using SnapDrive.Pelnetia.Core;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Pelnetia.Core.Hypervisor;
using SnapDrive.Pelnetia.ServiceProviders;
using SnapDrive.Proxy;

namespace SnapDrive.Client.PSModule
{
    [Cmdlet(VerbsLifecycle.Invoke, "SdSnapMirrorUpdate", SupportsShouldProcess = true,
    SupportsTransactions = false, ConfirmImpact = ConfirmImpact.Medium)]
    [OutputType(new string[] { "SMCoreContracts.SDSnapMirrorInfo" })]
    public class InvokeSdSnapMirrorUpdate : SdCmdlet
    {
        // Starts true and is set false by an error code in the response or by any caught
        // exception; the finally block in ProcessRecord passes it to
        // WriteVerboseOperationStatusMessage.
        private bool bOperationSuccess = true;

        // Parameter set names; ProcessRecord branches on ParameterSetName to pick path resolution
        // or explicit volume names.
        private const string PARAMETER_SET_STORAGE = "StorageSystem";
        private const string PARAMETER_SET_PATH = "Path";

        // Typed as Object so a pipeline value is handed unchanged to GetResources for resolution.
        [Parameter(ParameterSetName = PARAMETER_SET_PATH, Position = 0, Mandatory = true,
        ValueFromPipeline = true, ValueFromPipelineByPropertyName = true,
        HelpMessage = "CIFS share\\Disk for which snapmirror update needs to be issued.")]
        [Alias(new string[] { "id", "MountPoint" })]
        public Object Path
        { get; set; }

        [Parameter(ParameterSetName = PARAMETER_SET_STORAGE, Position = 0, Mandatory = true,
        ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the Source Storage System of the snapmirror relationship to be updated")]
        [Alias(new string[] { "vsserver", "StorageSystemName" })]
        public string SourceStorageSystem { get; set; }

        [Parameter(ParameterSetName = PARAMETER_SET_STORAGE, Position = 1, Mandatory = true,
        ValueFromPipelineByPropertyName = true, HelpMessage = "The source volume of the snapmirror relationship to be updated")]
        [Alias(new string[] { "vol", "volume", "StorageVolumeName" })]
        public string SourceVolumeName { get; set; }

        // Optional, but it must be given together with DestinationStorageVolumeName, which
        // ProcessRecord enforces.
        [Parameter(ParameterSetName = PARAMETER_SET_STORAGE, Position = 2, Mandatory = false,
        ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the destination storage system of the snapmirror relationship to be updated")]
        public string DestinationStorageSystemName { get; set; }

        [Parameter(ParameterSetName = PARAMETER_SET_STORAGE, Position = 3, Mandatory = false,
        ValueFromPipelineByPropertyName = true, HelpMessage = "The destination volume of the snapmirror relationship to be updated")]
        public string DestinationStorageVolumeName { get; set; }

        // Nullable so the request's MaxTransferRate is set only when the caller supplies a value.
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true,
        HelpMessage = "Maximum transfer rate in bytes per second.")]
        [Alias(new string[] { "throttle" })]
        public Int64? MaxTransferRate { get; set; }

        // ValidateLength rejects an empty string during binding, so the IsNullOrEmpty check in
        // ProcessRecord only skips the unbound case.
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true,
        HelpMessage = "Specifies the snapshot copy from the source to be transferred for vault relationships. In case of only snapmirror relationships, this will result in error.")]
        [ValidateLength(1, 256)]
        [Alias(new string[] { "snap" })]
        public string Snapshot { get; set; }

        protected override void BeginProcessing()
        {
            WriteDebug(String.Format("{0} begin processing", MyCmdletName));
            base.BeginProcessing();
        }

        // Runs once per pipeline input and sends one update request per call.
        protected override void ProcessRecord()
        {
            try
            {
                WriteDebug(String.Format("{0} processrecord", MyCmdletName));
                SDSnapmirrorUpdateRequest pRequestInput = new SDSnapmirrorUpdateRequest();
                if (ParameterSetName == PARAMETER_SET_PATH)
                {
                    // Only the first resolved resource is used; a null list, an empty list or a
                    // null first entry throws, and the catch below turns that into a terminating
                    // error.
                    List<SDStorageResource> Resources = GetResources(new List<Object>(new Object[] { Path }).ToArray());
                    if (Resources == null || Resources.Count() <= 0 || Resources[0] == null)
                    {
                        throw new PelnetiaException(SnapDrive.Resources.SDResources.INVOKESD_NOVALIDCIF_309);
                    }
                    pRequestInput.SDStorageResource = Resources[0];
                }
                else
                {
                    List<SnapMirrorRelationship> lSnapMirrorRelationships = new List<SnapMirrorRelationship>();
                    SnapMirrorRelationship sSnapMirrorRelationship = new SnapMirrorRelationship();
                    sSnapMirrorRelationship.SourceStorageLocation = new StorageVolume();
                    sSnapMirrorRelationship.SourceStorageLocation.StorageSystemName = this.SourceStorageSystem;
                    sSnapMirrorRelationship.SourceStorageLocation.StorageVolumeName = this.SourceVolumeName;
                    // Rejects a destination given by half: for example, system "B" with no volume
                    // throws, while leaving both empty means no destination is sent.
                    if (!String.IsNullOrEmpty(this.DestinationStorageSystemName) && String.IsNullOrEmpty(this.DestinationStorageVolumeName) ||
                        String.IsNullOrEmpty(this.DestinationStorageSystemName) && !String.IsNullOrEmpty(this.DestinationStorageVolumeName))
                    {
                        throw new PelnetiaException(SnapDrive.Resources.SDResources.REPLICAT_ERRORINVAL_411);

                    }
                    // Only when both names are present is a destination location attached;
                    // otherwise DestinationStorageLocation stays unset on the relationship.
                    if (!String.IsNullOrEmpty(this.DestinationStorageSystemName) && !String.IsNullOrEmpty(this.DestinationStorageVolumeName))
                    {
                        sSnapMirrorRelationship.DestinationStorageLocation = new StorageVolume();
                        sSnapMirrorRelationship.DestinationStorageLocation.StorageSystemName = this.DestinationStorageSystemName;
                        sSnapMirrorRelationship.DestinationStorageLocation.StorageVolumeName = this.DestinationStorageVolumeName;
                    }
                    // The request always carries exactly one relationship in this parameter set.
                    lSnapMirrorRelationships.Add(sSnapMirrorRelationship);
                    pRequestInput.SnapMirrorRelationships = lSnapMirrorRelationships.ToArray();
                }

                if (!String.IsNullOrEmpty(this.Snapshot))
                {
                    pRequestInput.SourceSnapshotName = this.Snapshot;
                }
                if (this.MaxTransferRate.HasValue)
                {
                    // The cast narrows the Int64 parameter to the int field of the request.
                    pRequestInput.MaxTransferRate = (int)this.MaxTransferRate.Value;
                }
                WriteVerbose(SnapDrive.Resources.SDResources.INVOKESD_UPDATINGSN_310);
                SDSnapmirrorUpdateResponse pResponse = null;
                // Standalone mode calls the SnapDrive service provider in-process; otherwise the
                // request goes to the web service on Host.
                if (IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    pResponse = ServiceProviderFactory.SnapRemoteServiceProvider.SDSnapmirrorUpdate(pRequestInput);
                }
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    // The using block disposes the channel as soon as the call returns.
                    using (SdChannel<SDSnapRemote_v1_3Channel> Channel = SdProxyFactory.GetSnapRemoteProxy(Host))
                    {
                        pResponse = Channel.Proxy.SDSnapmirrorUpdate(pRequestInput);
                    }
                }
                // A nonzero SDError is reported as a non-terminating error, with the numeric code
                // used as the error id, and execution still goes on to write any returned
                // statuses.
                if (pResponse.Message.SDError != 0)
                {
                    this.bOperationSuccess = false;
                    WriteError(new ErrorRecord(new Exception(pResponse.Message.Message),
                        pResponse.Message.SDError.ToString(), ErrorCategory.InvalidOperation, this));
                }
                if (pResponse.SnapMirrorRelationshipStatus != null)
                {
                    // Skips null entries and entries without a relationship, so every emitted
                    // object has one.
                    foreach (SnapMirrorRelationshipStatus info in pResponse.SnapMirrorRelationshipStatus)
                    {
                        if (info != null && info.SnapMirrorRelationship != null)
                        {
                            WriteObject(info);
                        }
                    }
                }
                base.ProcessRecord();
            }
            catch (Exception ex)
            {
                // Any exception, including the input checks thrown above, ends the cmdlet with a
                // terminating error that keeps only the original message.
                this.bOperationSuccess = false;
                this.ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message),
                     SnapDrive.Resources.SDResources.INVOKESD_SNAPMIRROR_123, ErrorCategory.InvalidOperation, this));
            }
            finally
            {
                // Runs after both normal completion and ThrowTerminatingError, so the status
                // message is written either way.
                WriteVerboseOperationStatusMessage(this.bOperationSuccess);
            }
        }
        // Writes a debug trace and defers to the base class; no per-pipeline state is finalized
        // here.
        protected override void EndProcessing()
        {
            WriteDebug("invoke-sdsnapmirrorupdate end processing");
            base.EndProcessing();
        }
    }

}

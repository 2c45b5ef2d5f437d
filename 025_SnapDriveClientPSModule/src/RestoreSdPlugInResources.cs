/*
 * Turns PowerShell input into one plug-in restore call and runs it. ProcessRecord converts each
 * SnapInfo into a snapshot locator with its files, optional virtual disk and host resource. It
 * puts all of them in a single backup component and, when MappingInfo has entries, adds one
 * source-to-clone restore scope per mapping. InvokePhase then picks pre-restore, restore or
 * post-restore from Context and sends the request either to an in-process SnapDrivePlugIn or to
 * the web service proxy. On success the input SnapInfo objects are written back to the pipeline.
 */
using SMCoreContracts.Virtualization;

namespace SnapDrive.Client.PSModule
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Management.Automation;
    using SMCoreContracts;
    using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
    using SnapDrive.Proxy;
    using SnapDrive.Resources;
    using SnapDrive.Pelnetia.ServiceProviders;
    using SnapDrivePlugIn;
    using System.Collections.Generic;

    /// <summary>
    /// Cmdlet class for restoring a PlugIn resource
    /// </summary>
    [Cmdlet(VerbsData.Restore, "SdPlugInResource")]
    [OutputType(typeof(SnapInfo))]
    public class RestoreSdPlugInResources : SdCmdlet
    {
        #region "Parameters"

        /// <summary>
        /// Snapshot to Resource mapping
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Snapshot to Resource mapping")]
        public List<SnapInfo> SnapInfo { get; set; }

        /// <summary>
        /// Virtual Disk Mapping
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "virtual disk mapping")]
        public List<MappingInfo> MappingInfo { get; set; }

        /// <summary>
        /// Restore Context. 
        /// </summary>
        [Parameter(Mandatory = false)]
        [ValidateSet("prerestore", "restore", "postrestore")]
        public string Context { get; set; }

        #endregion "Parameters"

        #region "Overriden Methods"

        /// <summary>
        /// Called when the cmdlet begins processing.  Here, we will extract the setting parameter and save it in our static class variable.
        /// </summary>
        protected override void BeginProcessing()
        {
            this.WriteDebug(string.Format("{0} begin processing", this.MyCmdletName));

            base.BeginProcessing();
        }

        /// <summary>
        /// Called as each record is read into the pipeline.  Since we're not processing pipelined data here, this method doesn't need to do much.
        /// </summary>
        protected override void ProcessRecord()
        {
            SmResponse response = null;
            try
            {
                SmRestoreRequest request = new SmRestoreRequest();
                // Only one component is ever built, so every snapshot from every SnapInfo ends up
                // in this single component.
                List<SmBackupComponentInfo> components = new List<SmBackupComponentInfo>();
                SmBackupComponentInfo component = new SmBackupComponentInfo();
                List<SmSnapshotInfo> snapshots = new List<SmSnapshotInfo>();
                // Each SnapInfo yields exactly one SmSnapshotInfo. An empty list gives a component
                // with no snapshots, and nothing is written on success.
                foreach (SnapInfo info in this.SnapInfo)
                {
                    SmSnapshotInfo snapshot = new SmSnapshotInfo();

                    // The snapshot is added to the list before it is filled in. The list holds the
                    // same object, so the assignments below still show up in it.
                    snapshots.Add(snapshot);
                    snapshot.SnapshotLocator = new SmSnapshotLocator();
                    snapshot.SnapshotLocator.SnapshotName = info.Snapshot;
                    snapshot.SnapshotLocator.StorageFootprint = new SDStorageFootprint();
                    // The host resource comes from the SnapInfo's FileSystem path by way of
                    // PathUtils, with its flag passed as false.
                    snapshot.SnapshotLocator.StorageFootprint.HostResource = SnapDrive.Pelnetia.Common.Infrastructure.Utils.PathUtils.GetStorageResourceFromPath(info.FileSystem, false);
                    // A virtual resource is attached only when VirtualDisk is non-empty. The same
                    // string serves as both DiskId and ResourceName.
                    if (!string.IsNullOrEmpty(info.VirtualDisk))
                    {
                        SdVirtualDisk vdisk = new SdVirtualDisk();
                        vdisk.DiskId = vdisk.ResourceName = info.VirtualDisk;
                        snapshot.SnapshotLocator.StorageFootprint.VirtualResource = vdisk;
                    }

                    var files = new List<SmAppFile>();

                    // Each file path becomes an SmAppFile that sets only Path. If Files is null,
                    // this throws, and the catch turns that into a terminating error.
                    foreach (string file in info.Files)
                    {
                        SmAppFile afile = new SmAppFile();
                        afile.Path = file;
                        files.Add(afile);
                    }

                    snapshot.AppFiles = files;
                }

                component.SmSnapshots = snapshots;
                components.Add(component);
                // The component list is wrapped as the primary backup, and that is the only backup
                // the request carries.
                request.BackupInfo = new SmBackupInfo { PrimaryBackup = new SmBackup { BackupComponents = components } };

                // RestoreContext is assigned only when at least one mapping is given. Otherwise it
                // keeps the request's default value, which is passed along unchanged to PreRestore
                // and PostRestore.
                if (this.MappingInfo != null && this.MappingInfo.Count() > 0)
                {
                    request.RestoreContext = new SmRestoreContext();
                    request.RestoreContext.RestoreScopes = new List<SmRestoreScope>();
                    foreach (MappingInfo mapping in this.MappingInfo)
                    {
                        // Each mapping becomes one scope whose source and destination footprints
                        // carry only a virtual disk. For example, Source "A" and Clone "B" give a
                        // source disk with DiskId and Name "A" and a destination disk with DiskId
                        // and Name "B".
                        SdVirtualDisk sourceVDisk = new SdVirtualDisk(), clonedVdisk = new SdVirtualDisk();
                        sourceVDisk.DiskId = sourceVDisk.Name = mapping.Source;
                        clonedVdisk.DiskId = clonedVdisk.Name = mapping.Clone;

                        SmRestoreScope scope = new SmRestoreScope();
                        request.RestoreContext.RestoreScopes.Add(scope);
                        scope.SourceSnapshotInfo = new SmSnapshotInfo();
                        scope.SourceSnapshotInfo.SnapshotLocator = new SmSnapshotLocator();
                        scope.SourceSnapshotInfo.SnapshotLocator.StorageFootprint = new SDStorageFootprint();
                        scope.SourceSnapshotInfo.SnapshotLocator.StorageFootprint.VirtualResource = sourceVDisk;
                        scope.DestinationSnapshotInfo = new SmSnapshotInfo();
                        scope.DestinationSnapshotInfo.SnapshotLocator = new SmSnapshotLocator();
                        scope.DestinationSnapshotInfo.SnapshotLocator.StorageFootprint = new SDStorageFootprint();
                        scope.DestinationSnapshotInfo.SnapshotLocator.StorageFootprint.VirtualResource = clonedVdisk;
                    }
                }

                // Standalone mode runs the plug-in in this process. Otherwise the proxy lives only
                // for the length of the single call and is disposed by the using block.
                if (IsStandaloneMode())
                {
                    this.WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    SnapDrivePlugIn plugin = new SnapDrivePlugIn();
                    response = this.InvokePhase(plugin, request);
                }
                else
                {
                    this.WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    using (var plugin = SdProxyFactory.GetSDPlugInProxy(this.Host, Port))
                    {
                        response = this.InvokePhase(plugin.Proxy, request);
                    }
                }
                
                // An error code of 0 counts as success. What goes to the pipeline is the caller's
                // own SnapInfo objects, not data taken from the response.
                if (response.Result._errorCode == 0)
                {
                    this.WriteVerbose("Restore succeeded");
                    foreach (SnapInfo snapinfo in this.SnapInfo)
                    {
                        this.WriteObject(snapinfo);
                    }
                }
                else
                {
                    // The response message is used as both the exception text and the error
                    // identifier.
                    this.WriteError(new ErrorRecord(new System.Exception(response.Result._message), response.Result._message.ToString(), ErrorCategory.InvalidOperation, this));
                }

                base.ProcessRecord();
            }
            catch (Exception ex)
            {
                // Any exception from building the request or from the plug-in call ends the
                // cmdlet. Only the exception's message is carried into the new record, under a
                // resource-based error id.
                this.ThrowTerminatingError(new ErrorRecord(new System.Exception(ex.Message), SDResources.RESTOREB_ERRORRESTO_438, ErrorCategory.InvalidOperation, this));
            }
        }

        /// <summary>
        /// Runs the phase that Context names: pre-restore, post-restore, or the restore itself
        /// when Context is "restore" or not given.
        /// </summary>
        private SmResponse InvokePhase(SmcorePluginContracts.ISMCoreBase plugin, SmRestoreRequest request)
        {
            // The match ignores case, so "PreRestore" and "prerestore" both choose the pre-restore
            // phase. That phase gets the same BackupInfo and RestoreContext built in
            // ProcessRecord.
            if (string.Equals(this.Context, "prerestore", StringComparison.OrdinalIgnoreCase))
            {
                return plugin.PreRestore(new SmPreRestoreRequest { BackupInfo = request.BackupInfo, RestoreContext = request.RestoreContext });
            }
            if (string.Equals(this.Context, "postrestore", StringComparison.OrdinalIgnoreCase))
            {
                return plugin.PostRestore(new SmPostRestoreRequest { BackupInfo = request.BackupInfo, RestoreContext = request.RestoreContext });
            }
            // A Context of "restore", or none at all, falls through to the full restore request.
            return plugin.Restore(request);
        }

        /// <summary>
        /// Called when all processing on the cmdlet instance is complete.  Called only once, when the cmdlet has processed all records.
        /// </summary>
        protected override void EndProcessing()
        {
            this.WriteDebug(string.Format("{0} end processing", this.MyCmdletName));
            base.EndProcessing();
        }
        #endregion "Overriden Methods"
    }
}

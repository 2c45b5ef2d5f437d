/*
 * Attaches a SnapMirror label to an existing snapshot and writes back each snapshot the service
 * updated. It has two parameter sets: Path resolves drive letters, volumes or shares through
 * GetResources into locators, and SnapShot builds one locator per volume name on a given storage
 * system. Both sets put the same snapshot name on every locator. The request goes to the
 * standalone service provider, or otherwise to a snapshot proxy for Host. Per-snapshot results and
 * the overall reply message are then reported separately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using SMCoreContracts;
using Resources = SnapDrive.Resources;

namespace SnapDrive.Client.PSModule
{    
    // This cmdlet explicitly specifies the output as the type of SDSnapshot since the remote types do not have the defination available.
    // This attribute will have to be suitably updated if the generated proxy has methods returning datatypes different from the ones specified below.

    [OutputType("SMCoreContracts.SDSnapshot")]
    [Cmdlet(VerbsData.Set, Nouns.SdSnapshot, SupportsShouldProcess = false, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.None)]    
    public class SetSdSnapshot : SdCmdlet
    {
        /// <summary>
        /// Mandatory in both parameter sets, but at a different position in each: 0 in the SnapShot
        /// set and 1 in the Path set.
        /// </summary>
        [Parameter(Position = 0,
            ParameterSetName = ParameterSet.SnapShot,
            Mandatory = true,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "The name of the snapshot for which the label needs to be attached. The snapshot needs to exists in all the specified volumes.")]
        [Parameter(Position = 1,
            ParameterSetName = ParameterSet.Path,
            Mandatory = true,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "The name of the snapshot for which the label needs to be attached. The snapshot needs to exists in all the specified volumes.")]
        [Alias("snap", "SnapshotName")]
        public string Snapshot
        {
            get;
            set;
        }

        [Parameter(Position = 1,
            ParameterSetName = ParameterSet.SnapShot,
            Mandatory = true,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Name of the Storage System in which the specified snapshot exists")]
        [Alias("vsserver", "StorageSystemName")]
        public string StorageSystem
        {
            get;
            set;
        }

        /// <summary>
        /// Each entry yields one locator, all sharing StorageSystem and Snapshot.
        /// </summary>
        [Parameter(Position = 2,
            ParameterSetName = ParameterSet.SnapShot,
            Mandatory = true,  
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "The list of volumes in which the specified snapshot exists")]
        [Alias("vol", "volume", "StorageVolumeName")]
        public string[] VolumeName
        {
            get;
            set;
        }

        [Parameter(Position = 0,
            ParameterSetName = ParameterSet.Path,
            Mandatory = true,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Drive Letter, Windows Volume or UNC share path.")]
        [Alias("ids", "MountPoint")]
        public object[] Path
        {
            get;
            set;
        }

        /// <summary>
        /// The single label is applied to every snapshot located in the request.
        /// </summary>
        [Parameter(Position = 2,
            ParameterSetName = ParameterSet.Path,
            Mandatory = true,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "The label to be attached to the snapshot")]
        [Parameter(Position = 3,
            ParameterSetName = ParameterSet.SnapShot,
             Mandatory = true,
             ValueFromPipelineByPropertyName = true,
             HelpMessage = "The label to be attached to the snapshot")]
        [Alias("label")]
        public string SnapMirrorLabel
        {
            get;
            set;
        }

        protected override void BeginProcessing()
        {
            this.WriteDebug(String.Format("{0} begin processing", MyCmdletName));
            base.BeginProcessing();
        }

        protected override void ProcessRecord()
        {
            try
            {
                WriteDebug(String.Format("{0} processrecord", MyCmdletName));

                SDSnapshotSetAttributesRequest request = new SDSnapshotSetAttributesRequest();
                request.Label = SnapMirrorLabel;

                List<SnapshotLocator> locators = new List<SnapshotLocator>();
                // Chooses how snapshots are located. The Path set identifies them by access point
                // only, while the other set identifies them by storage system and volume, with no
                // access point.
                if (this.ParameterSetName.Equals(ParameterSet.Path))
                {
                    List<SDStorageResource> resources = GetResources(Path);

                    foreach (SDStorageResource resource in resources)
                    {
                        SnapshotLocator locator = new SnapshotLocator();
                        locator.AccessPoint = resource;
                        locator.SnapshotName = Snapshot;
                        locators.Add(locator);
                    }
                }
                else
                {
                    // An empty VolumeName array yields a request with no locators, which is still
                    // sent.
                    foreach (string volumeName in VolumeName)
                    {
                        SnapshotLocator locator = new SnapshotLocator();
                        locator.StorageSystemName = StorageSystem;
                        locator.StorageVolumeName = volumeName;
                        locator.SnapshotName = Snapshot;
                        locators.Add(locator);
                    }
                }
                request.Snapshots = locators.ToArray();

                SDSnapshotSetAttributesResponse response = null;

                // Only two routes exist here. SMSession is not consulted, so outside standalone
                // mode the Host proxy is always used.
                if (IsStandaloneMode())
                {
                    response = SnapDrive.Pelnetia.ServiceProviders.ServiceProviderFactory.SnapshotServiceProvider.SDSnapshotSetAttributes(request);
                }
                else
                {
                    using (var proxy = SnapDrive.Proxy.SdProxyFactory.GetSnapshotProxy(Host))
                    {
                        response = proxy.Proxy.SDSnapshotSetAttributes(request);
                    }
                }

                // Each result is checked on its own. Only results with SDError 0 and a snapshot
                // are output, and failed ones are not reported individually.
                if (response != null && response.setSnapshotAttributesResults != null && response.setSnapshotAttributesResults.Count() > 0)
                {
                    foreach (SDSnapshotSetAttributesResult result in response.setSnapshotAttributesResults)
                    {
                        if (result != null && result.Message != null && result.Message.SDError == 0 && result.Snapshot != null)
                        {
                            WriteObject(result.Snapshot);
                        }
                    }
                }

                // Overall failure is reported after any successful snapshots have already been
                // written. It falls back to the generic SETLABEL_ERROR text when the reply message
                // is empty. A null reply writes nothing and raises no error.
                if (response != null && response.Message != null && response.Message.SDError != 0)
                {
                    String message = Resources.SDResources.SETLABEL_ERROR;
                    if (!String.IsNullOrEmpty(response.Message.Message))
                    {
                        message = response.Message.Message;
                    }
                    WriteError(new ErrorRecord(new Exception(message), response.Message.SDError.ToString(), ErrorCategory.InvalidResult, this));
                }

                base.ProcessRecord();
            }
            catch (Exception ex)
            {
                // Any exception, including one from GetResources or the proxy call, becomes a
                // terminating error that keeps only the original message.
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), Resources.SDResources.SETLABEL_ERROR, ErrorCategory.InvalidResult, this));
            }
        }

        protected override void EndProcessing()
        {
            this.WriteDebug(String.Format("{0} end processing", MyCmdletName));
            base.EndProcessing();
        }

    }
}

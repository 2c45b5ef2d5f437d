/*
 * Implements the Get-SdSnapMirror cmdlet, which lists SnapMirror relationship status for a storage
 * system or for named volumes on it. ProcessRecord builds the volume list from StorageSystem and
 * Volume. It sends a status request either to the in-process remote service provider (standalone
 * mode) or over a channel opened to Host and Port, and writes each non-null relationship to the
 * pipeline. A service error code becomes a non-terminating error. Exceptions other than a pipeline
 * stop end the cmdlet with a terminating error.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Linq;
using SMCoreContracts;
using SnapDrive.Proxy;
using SnapDrive.Pelnetia.ServiceProviders;
using SnapDrive.Resources;
namespace SnapDrive.Client.PSModule
{
    [Cmdlet(VerbsCommon.Get, "SdSnapMirror", ConfirmImpact = ConfirmImpact.Medium, SupportsShouldProcess = true, SupportsTransactions = false)]
    [OutputType("SMCoreContracts.SDSnapMirrorInfo")]
    public class GetSdSnapMirror : SdCmdlet
    {
        #region params
        /// <summary>
        /// Used as the system name of every volume built from Volume. When no volumes are given, it
        /// is sent alone as one entry with an empty volume name.
        /// </summary>
        [Parameter(Position = 0, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Storage system IP Address or Name")]
        [Alias("filer", "virtual storage server")]
        public string StorageSystem { get; set; }

        /// <summary>
        /// Each name becomes its own StorageVolume entry paired with StorageSystem; an empty array
        /// is handled the same as no volumes.
        /// </summary>
        [Parameter(Position = 1, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Comma separated list of storage system volumes")]
        [Alias("vol")]
        public string[] Volume { get; set; }
        #endregion params

        #region cmdlet_execution
        /// <summary>
        /// Cmdlet execution pipeline begin
        /// </summary>
        protected override void BeginProcessing()
        {
            WriteDebug(String.Format("{0} BeginProcessing", MyCmdletName));
            base.BeginProcessing();
        }

        /// <summary>
        /// Processing during the cmdlet execution pipeline.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                WriteDebug(String.Format("{0} processrecord", MyCmdletName));
                var request = new SDSnapmirrorGetStatusRequest();
                List<StorageVolume> lstVolume = null;
                StorageVolume volume;
                // With -StorageSystem s1 -Volume v1,v2 the request carries two entries, (s1, v1)
                // and (s1, v2). If StorageSystem is omitted, each entry's system name is null.
                if (Volume != null && (Volume.Count() > 0))
                {
                    WriteDebug("Volumes specified");
                    lstVolume = new List<StorageVolume>();
                    foreach (string name in Volume)
                    {
                        volume = new StorageVolume();
                        volume.StorageSystemName = StorageSystem;
                        volume.StorageVolumeName = name;

                        lstVolume.Add(volume);
                    }
                    request.StorageVolumes = lstVolume.ToArray();
                }
                else
                {
                    WriteDebug("Only storage system specified");
                    // When neither parameter is supplied, request.StorageVolumes is never assigned
                    // and the request is sent as constructed.
                    if (!String.IsNullOrEmpty(StorageSystem))
                    {
                        volume = new StorageVolume();
                        volume.StorageSystemName = StorageSystem;
                        volume.StorageVolumeName = String.Empty;
                        request.StorageVolumes = new StorageVolume[] { volume };
                    }
                }

                SDSnapmirrorGetStatusResponse response = null;
                if (SdCmdlet.IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    response = ServiceProviderFactory.SnapRemoteServiceProvider.SDSnapmirrorGetStatus(request);
                }
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    // The channel is opened for this one call from Host, Port and an address
                    // template with two placeholders. It is disposed when the using block ends.
                    using (SdChannel<SMCoreContracts.SDSnapRemote_v1_3Channel> channel = SdProxyFactory.GetSnapRemoteProxy(Host, Port, "net.tcp://{0}:{1}/SnapDrive/SnapshotRemote"))
                    {
                        response = channel.Proxy.SDSnapmirrorGetStatus(request);
                    }
                }

                // Zero in SDError means success. Any other code skips output and reports the
                // service's message as a non-terminating error whose id is the code as text.
                if (response.Message.SDError == 0)
                {
                    // A null status array produces no output and returns early, which also skips
                    // base.ProcessRecord.
                    if (response.StorageVolumeSnapMirrorStatus == null)
                    {
                        WriteDebug("No mirrors found");
                        return;
                    }
                    // Null entries, entries without a relationship array, and null relationships
                    // are all skipped, so only non-null relationship objects reach the pipeline.
                    foreach (var element in response.StorageVolumeSnapMirrorStatus)
                    {
                        if (element == null)
                            continue;
                        if (element.SnapMirrorRelationshipStatus == null)
                            continue;

                        foreach (var relationship in element.SnapMirrorRelationshipStatus)
                        {
                            if (relationship != null)
                            {
                                WriteObject(relationship);
                            }
                        }
                    }
                }
                else
                {
                    WriteError(new ErrorRecord(
                        new Exception(response.Message.Message),
                        response.Message.SDError.ToString(),
                        ErrorCategory.InvalidResult,
                        this));
                }
                base.ProcessRecord();
            }
            catch (PipelineStoppedException)
            {
                // Rethrowing lets PowerShell stop the pipeline normally, instead of the stop being
                // reported by the general catch below as an enumeration failure.
                throw;
            }
            catch (Exception exception)
            {
                // Every other exception, including a null response, becomes a terminating error that
                // keeps only the message text.
                ThrowTerminatingError(new ErrorRecord(new Exception(exception.Message),
                                                      SDResources.ENUMERATION_SNAPMIRROR_RELATIONSHIP_FAILED,
                                                      ErrorCategory.InvalidResult,
                                                      this));
            }
        }

        /// <summary>
        /// Cmdlet execution pipeline end
        /// </summary>
        protected override void EndProcessing()
        {
            WriteDebug(String.Format("{0} end processing", MyCmdletName));
            base.EndProcessing();
        }
        #endregion cmdlet_execution
    }
}

/*
 * Dismounts one or more clones named by path, after a confirmation through ShouldProcess, and
 * writes the source of each dismounted resource to the pipeline. ProcessRecord runs once per
 * pipeline input. It builds one DismountCloneRequest holding a CloneResource for every path and
 * picks a single resource type from the shape of the first path. It then sends the request to the
 * local snapshot provider or over a web-service channel, depending on IsStandaloneMode. A
 * per-resource failure becomes a non-terminating error, while a missing or failed response, or any
 * exception, becomes a terminating error.
 */
using System;
using System.Management.Automation;
using System.Collections.Generic;
using SMCoreContracts;
using resx = SnapDrive.Resources;
using settings = SnapDrive.Pelnetia.Common.Configuration;
using system = System.Configuration;
using sdproxy = SnapDrive.Proxy;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Pelnetia.Core.Storage;  
using System.IO;
using System.Linq;
using SnapDrive.Pelnetia.Common.Infrastructure;

namespace SnapDrive.Client.PSModule
{
    /// <summary>
    /// The "Dismount Clone" commandlet allows users to dismount clones
    /// from the given host.
    /// </summary>
    [Cmdlet(VerbsLifecycle.Dismount, SdCmdletNouns.Clone, SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.High)]
    [OutputType("SMCoreContracts.SDStorageResource")]
    public class DismountSdClone : SdCmdlet
    {
        /// <summary>
        /// Starts true and is set false by any per-resource error or caught exception. It is never
        /// set back to true, so after one failure every later ProcessRecord call in the same
        /// invocation also reports failure through WriteVerboseOperationStatusMessage.
        /// </summary>
        private bool bOperationSuccess = true;

        #region parameters
        /// <summary>
        /// Gets/sets the clone paths to dismount
        /// </summary>
        [Alias("LunName")]
        [ValidateNotNullOrEmpty]
        [Parameter(Position = 0, Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Lun Path for which the snapshots need to be mounted")]
        public string[] ClonePath { get; set; }
                        
        #endregion parameters
        #region mehtods
        /// <summary>
        /// BeginProcessing Method
        /// This method writes a debug message before performing the Dismount-SdClone 
        /// Command
        /// </summary>
        protected override void BeginProcessing()
        {
            #region Setup log
            this.WriteDebug(string.Format("{0} begin processing", MyCmdletName));
            #endregion
            
            base.BeginProcessing();
        }

        /// <summary>
        /// ProcessRecord Method
        /// This method performs the main Command processing tasks.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                WriteDebug("Begin Dismount Clone ProcessRecord");
                // Builds one confirmation text from all paths: each path is formatted through the
                // DISMOUNT_RESOURCE resource string and followed by a newline, so two paths give
                // two lines. The same text serves as the ShouldProcess target and as the start of
                // the prompt.
                String resourcesToDismount = String.Concat(ClonePath.Select(cp => String.Format(resx.SDResources.DISMOUNT_RESOURCE, cp) + Environment.NewLine));
                // Nothing is dismounted unless ShouldProcess agrees: -WhatIf or a declined prompt returns here.
                ShouldProcessReason shouldProcessReason;
                if (!ShouldProcess(resourcesToDismount, resourcesToDismount + resx.SDResources.REMOVESD_DOYOUWANTT_56, MyCmdletName, out shouldProcessReason))
                {
                    WriteDebug(String.Format("Should process returned false for reason: {0}", shouldProcessReason));
                    return;
                }

                DismountCloneRequest request = new DismountCloneRequest();
                request.CloneResource = new List<CloneResource>();
                // The first path alone decides the resource type for the whole batch. For example,
                // "a/b/c/d" splits on '/' into four tokens, so every path is sent as
                // SDStorageSnapshot, while "a/b" gives two tokens and every path is sent as
                // RemoteSnapshot. ClonePath is mandatory and validated as non-empty, so
                // FirstOrDefault returns an element here.
                String snapshotname = ClonePath.FirstOrDefault();
                string[] strTokens = snapshotname.Split("/".ToCharArray());
                if (strTokens.Length == 4)
                {
                    foreach (string cp in ClonePath)
                    {
                        CloneResource resource = new CloneResource();
                        resource.Resource = new SDStorageResource();
                        resource.Resource.ResourceName = cp;
                        resource.Resource.ResourceType = ResourceType.SDStorageSnapshot;
                        request.CloneResource.Add(resource);
                    }
                }
                else
                {
                    foreach (string cp in ClonePath)
                    {
                        CloneResource resource = new CloneResource();
                        resource.Resource = new SDStorageResource();
                        resource.Resource.ResourceName = cp;
                        resource.Resource.ResourceType = ResourceType.RemoteSnapshot;
                        request.CloneResource.Add(resource);
                    }
                }

                #region inovking data channel
                {


                    DismountCloneResponse response = null;
                    // Standalone mode calls the snapshot management provider in-process. Otherwise
                    // the same request goes through a web-service proxy for this.Host, and the
                    // using block disposes the channel once the response has come back.
                    if (IsStandaloneMode())
                    {
                        WriteDebug("Standalone Mode. The SDW API will be invoked.");
                        response = StorageServiceProviderFactory.SnapshotMgmtServiceProvider.DismountSnapshot(request);
                    }
                    else
                    {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                        using (sdproxy.SdChannel<sdproxy.SALSnapshotManagementChannel> channel = sdproxy.SdProxyFactory.GetSALSnapshotManagementProxy(this.Host))
                        {
                            response = channel.Proxy.DismountSnapshot(request);
                        }
                    }
                    // The whole request counts as failed when there is no response, when its
                    // overall result is not Success, or when it carries no per-resource results.
                    // In that case a terminating error is thrown, so the per-resource loop below
                    // runs only after an overall success.
                    if (response == null
                            || response.Result.SDError != (int)SDError.Success
                            || response.MountResults == null)
                    {
                        String resourceMessage = resx.SDResources.SNAPDISCONNECT_FAILED;
                        ThrowTerminatingError(new ErrorRecord(new Exception(resourceMessage), resourceMessage, ErrorCategory.ConnectionError, this));
                    }
                    else
                    {
                        foreach (MountResult mountResult in response.MountResults)
                        {
                            // A result counts as success when it names the dismounted resource
                            // and has a success code.
                            if (mountResult.MountedResource != null
                            && mountResult.SDError == (int)SDError.Success)
                            {
                                WriteObject(mountResult.MountedResource.Source);
                            }
                            else
                            {
                                bOperationSuccess = false;
                                // The error carries the service's message for the failed clone.
                                WriteError(new ErrorRecord(new Exception(mountResult.Message), "Failed to dismount resource.", ErrorCategory.InvalidOperation, this));
                            }
                        }

                        base.ProcessRecord();
                    }
                }
                #endregion
            }
            catch (PipelineStoppedException pipelineError)
            {
                // A stopped pipeline is raised again with its own error record rather than being
                // wrapped, so the original stop reason is kept.
                bOperationSuccess = false;
                ThrowTerminatingError(pipelineError.ErrorRecord);
            }
            catch (Exception eException)
            {
                // Any other exception is rewrapped keeping only its message, under the
                // SNAPDISCONNECT_FAILED identifier and the ConnectionError category, whatever its
                // real cause.
                bOperationSuccess = false;
                ThrowTerminatingError(new ErrorRecord(new Exception(eException.Message), SnapDrive.Resources.SDResources.SNAPDISCONNECT_FAILED, ErrorCategory.ConnectionError, this));
            }
            finally
            {
                WriteDebug("End DismountSdClone ProcessRecord");
                // Runs on every exit path, including the early return after a declined
                // ShouldProcess, where this call has not changed the flag.
                WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }

        /// <summary>
        /// EndProcessing - 
        /// Writes a debug message at the end of processing
        /// </summary>
        protected override void EndProcessing()
        {
            #region EndProcessing
            this.WriteDebug(string.Format("{0} end processing", MyCmdletName));
            #endregion

            base.EndProcessing();
        }      
        #endregion methods
    }
}

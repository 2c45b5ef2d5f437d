/*
 * Implements the Start-SdVolumeCloneSplit cmdlet, which sends a clone split start request for the
 * storage resources gathered and checked by the base class. The request goes to the local service
 * provider in standalone mode, or otherwise over a net.tcp channel to the remote service. Each
 * returned split result goes to the pipeline. Any exception becomes a terminating error, and the
 * shared bOperationSuccess flag drives the final verbose status message.
 */
namespace SnapDrive.Client.PSModule
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Management.Automation;
    using SMCoreContracts;
    using SnapDrive.Pelnetia.ServiceProviders;
    using SnapDrive.Proxy;
    using SnapDrive.Resources;

    /// <summary>
    /// Start clone split operation on a storage space.
    /// </summary>
    [Cmdlet(VerbsLifecycle.Start, "SdVolumeCloneSplit", SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.Low)]
    [OutputType(typeof(SMCoreContracts.SplitStartResult))]
    public class StartSdVolumeSplit : SdVolumeSplitCmdlet
    {
        #region Command processing

        /// <summary>
        /// The Process method.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                // Resource lookup and validation run before any service call, so a bad path fails
                // here and never reaches the service.
                SDCloneSplitStartRequest request = new SDCloneSplitStartRequest();
                List<SDStorageResource> resources = this.GetResources();
                this.ValidatePath(resources);
                request.StorageResources = resources.ToArray();

                // Write to the Web Services Client Logs
                this.WriteVerbose(string.Format(SDResources.VOLUMESPLIT_START, string.Join(",", request.StorageResources.Select(SDStorageResource => SDStorageResource.ResourceName).ToArray())));

                SDCloneSplitStartResponse response = null;
                // Standalone mode calls the in-process provider directly, and the other branch
                // goes over the remote channel; both take the same request object.
                if (SdCmdlet.IsStandaloneMode())
                {
                    this.WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    response = ServiceProviderFactory.CloneSplitServiceProvider.SDCloneSplitStart(request);
                }
                else
                {
                    this.WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    // The using block disposes the channel once the single start call returns,
                    // even if that call throws.
                    using (SdChannel<SMCoreContracts.SDCloneSplit_v10Channel> proxy = SdProxyFactory.GetSDCloneSplitProxy(
                                                                                        this.Host,
                                                                                        Port,
                                                                                        "net.tcp://{0}:{1}/SnapDrive/SDCloneSplit"))
                    {
                        response = proxy.Proxy.SDCloneSplitStart(request);
                    }
                }

                // Only the first result's message is checked, so an error reported by a later
                // result does not clear the success flag here.
                if (response.SplitStartResults != null && response.SplitStartResults.Count() > 0 && response.SplitStartResults[0].Message.SDError != (int)SDAPIErrors.SDAPI_SUCCESS)
                {
                    this.bOperationSuccess = false;
                    // WriteError is non-terminating, so execution continues and the results are
                    // still written below.
                    this.WriteError(
                     new ErrorRecord(
                       new Exception(response.SplitStartResults[0].Message.Message),
                       response.SplitStartResults[0].Message.ToString(),
                       ErrorCategory.InvalidResult,
                       this));
                }
                foreach (var splitStartResult in response.SplitStartResults) 
                {
                    // Every debug line lists all of the request's resource names, not the resource
                    // of the current result. For resources "A" and "B" it prints "A,B" each time.
                    this.WriteDebug(string.Format("Start Split for resource: {0}", string.Join(",", request.StorageResources.Select(SDStorageResource => SDStorageResource.ResourceName).ToArray())));
                    this.WriteObject(splitStartResult);
                }
                base.ProcessRecord();
            }
            catch (Exception e)
            {
                // Any exception, including a validation failure, is rethrown as a terminating
                // error that keeps only the original message text.
                this.bOperationSuccess = false;
                this.ThrowTerminatingError(
                  new ErrorRecord(
                    new Exception(e.Message),
                    SDResources.VOLUMESPLIT_FAILED,
                    ErrorCategory.InvalidResult,
                    this));
            }
            finally
            {
                // The finally block runs even after ThrowTerminatingError, so the status message
                // always reflects the flag's final value.
                WriteVerboseOperationStatusMessage(this.bOperationSuccess);
            }
        }

        #endregion
    }
}

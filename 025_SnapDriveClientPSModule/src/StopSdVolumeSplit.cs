/*
 * Implements the Stop-SdVolumeCloneSplit cmdlet, which stops clone split work either by storage
 * path or by job id on a storage system. If Path is given, resources are resolved and validated
 * through the base class. Otherwise JobId and StorageSystem are validated and copied into the
 * request. The request goes to the local provider in standalone mode or to the remote net.tcp
 * service otherwise. The single response is written out, and exceptions become terminating errors
 * while the shared success flag feeds the final status message.
 */
namespace SnapDrive.Client.PSModule
{
    using System;
    using System.Net.Http.Headers;
    using SMCoreContracts;
    using SnapDrive;
    using SnapDrive.Pelnetia.ServiceProviders;
    using SnapDrive.Proxy;
    using SnapDrive.Resources;
    using System.Linq;
    using System.Management.Automation;
    using System.Collections.Generic;

    /// <summary>
    /// Stop clone split operation on a storage space.
    /// </summary>
    [Cmdlet(VerbsLifecycle.Stop, "SdVolumeCloneSplit", SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.High)]
    [OutputType(typeof(SDCloneSplitStopResponse))]
    public class StopSdVolumeSplit : SdVolumeSplitCmdlet
    {
        #region Job parameter

        /// <summary>
        /// Gets or sets job id
        /// </summary>
        [Parameter(Position = 1, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Comma separated list of job Id to stop volume split operation(s).")]
        [Alias("jobs")]
        public string[] JobId
        {
            // Optional at binding time, because the call is only checked by
            // ValidateJobandStorageSystem when no Path is supplied.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets Storage system name
        /// </summary>
        [Parameter(ParameterSetName = "Job", Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Restrict the results to the specified Storage system.")]
        [Alias("vsserver")]
        public string StorageSystem
        {
            // Mandatory only inside the "Job" parameter set, so PowerShell enforces it just when
            // that set is bound.
            get;
            set;
        }

        #endregion

        #region Command processing

        /// <summary>
        /// The Process method.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                SDCloneSplitStopRequest request = new SDCloneSplitStopRequest();
                List<SDStorageResource> resources;
                // A non-null, non-empty Path selects the resource branch, and the job fields are
                // then never copied into the request. An empty Path array falls through to the job
                // branch.
                if (this.Path != null && this.Path.Count() > 0)
                {
                    resources = this.GetResources();
                    this.ValidatePath(resources);
                    request.StorageResources = resources.ToArray();
                    // Write to the Web Services Client Logs
                    this.WriteVerbose(string.Format(SDResources.VOLUMESPLIT_STOP, string.Join(",", request.StorageResources.Select(SDStorageResource => SDStorageResource.ResourceName).ToArray())));
                }
                else
                {
                    // The job branch sets JobId and StorageSystem only, leaving StorageResources
                    // unset on the request.
                    this.ValidateJobandStorageSystem(this.JobId, this.StorageSystem);
                    request.JobId = this.JobId;
                    request.StorageSystem = this.StorageSystem;
                }

                SDCloneSplitStopResponse response = null;
                // Both modes receive the same request, so either a path-based or a job-based
                // request can reach either backend.
                if (SdCmdlet.IsStandaloneMode())
                {
                    this.WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    response = ServiceProviderFactory.CloneSplitServiceProvider.SDCloneSplitStop(request);
                }
                else
                {
                    this.WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    // The channel is disposed after the single stop call, and the endpoint
                    // template takes the host and port.
                    using (SdChannel<SMCoreContracts.SDCloneSplit_v10Channel> proxy = SdProxyFactory.GetSDCloneSplitProxy(
                                                                                        this.Host,
                                                                                        Port,
                                                                                        "net.tcp://{0}:{1}/SnapDrive/SDCloneSplit"))
                    {
                        response = proxy.Proxy.SDCloneSplitStop(request);
                    }
                }


                // The response has one overall message, so a single error code decides failure.
                // Its numeric value is used as the error record id.
                if (response.Message.SDError != (int)SDAPIErrors.SDAPI_SUCCESS)
                {
                    this.bOperationSuccess = false;
                    this.WriteError(
                     new ErrorRecord(
                       new Exception(response.Message.Message),
                       response.Message.SDError.ToString(),
                       ErrorCategory.InvalidResult,
                       this));
                }

                // The response is written even after a reported error, so callers can inspect its
                // details.
                this.WriteObject(response);

                base.ProcessRecord();
            }
            catch (Exception e)
            {
                // Any failure, validation included, ends the cmdlet with a terminating error built
                // from the exception's message alone, and the finally block still writes the
                // status.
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
                WriteVerboseOperationStatusMessage(this.bOperationSuccess);
            }
        }

        #endregion
    }

}

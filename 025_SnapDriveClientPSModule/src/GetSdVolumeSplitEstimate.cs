/*
 * Asks for an approximate space estimate for splitting the volume clones given by the Path
 * parameter, and writes one object for each estimate returned. The resources from GetResources are
 * validated and put in an SDCloneSplitEstimateRequest. That request goes to the in-process clone
 * split service provider in standalone mode, or to the clone split web service through a proxy
 * channel otherwise. A non-success SDError gives a non-terminating error, an exception gives a
 * terminating error, and the status flag set along the way drives the verbose status message in
 * the finally block.
 */
using SnapDrive.Proxy;
using SMCoreContracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.ServiceModel;
using SnapDrive.Resources;
using SnapDrive.Pelnetia.ServiceProviders;

namespace SnapDrive.Client.PSModule
{
    /// <summary>
    ///This cmdlet gets Volume Clone Split Estimate.
    /// <para type="description">The Get-SdVolumeCloneSplitEstimate gets an approximate space estimate passed for creation of SnapShot 
    /// that would be required for splitting the given volume clones</para>
    /// <para type="synopsis"/>
    ///</summary>
    ///
    /// <example>
    /// <para/>
    /// <code>PS C:\>Get-SdVolumeCloneSplitEstimate -Path "svm1:/vol/firstvol/fc1/hit_c1.lun"</code> 
    /// <para>The Cmdlet Get-SdVolumeCloneSplitEstimate Gets an approximate space estimate required for splitting the 'hit_c1.lun'</para> 
    /// </example>
    /// 
    ///<para type="link">New-SdCloneVolume</para>
    ///<para type="link">New-SdClone</para>
    [OutputType(typeof(SplitEstimateResult))]
    [Cmdlet(VerbsCommon.Get, "SdVolumeCloneSplitEstimate", SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.Medium)]
    public class GetSdVolumeSplitEstimate : SdVolumeSplitCmdlet
    {
        /// <summary>
        /// ProcessRecord method.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                // There is no job-id alternative here, unlike the status cmdlet, so the resources
                // always come from the path input and are validated before any request is built.
                List<SDStorageResource> resources = GetResources();
                ValidatePath(resources);

                SDCloneSplitEstimateRequest splitEstimateRequest = new SDCloneSplitEstimateRequest();

                splitEstimateRequest.StorageResources = resources.ToArray();

                // The verbose line joins every resource name with commas; for example, resources
                // named vol1 and vol2 appear as "vol1,vol2" inside the VOLUMESPLIT_ESTIMATE text.
                WriteVerbose(string.Format(SDResources.VOLUMESPLIT_ESTIMATE, string.Join(",", splitEstimateRequest.StorageResources.Select(SDStorageResource => SDStorageResource.ResourceName).ToArray())));

                SDCloneSplitEstimateResponse splitEstimateResponse = null;

                if (SdCmdlet.IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    splitEstimateResponse = SnapDrive.Pelnetia.ServiceProviders.ServiceProviderFactory.CloneSplitServiceProvider.SDCloneSplitEstimate(splitEstimateRequest);                                        
                }
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");

                    // The using block disposes the proxy channel as soon as the single call
                    // returns, so only the response object outlives it.
                    using (var channel = SdProxyFactory.GetSDCloneSplitProxy(this.Host, Port))
                    {
                        splitEstimateResponse = channel.Proxy.SDCloneSplitEstimate(splitEstimateRequest);
                    }
                }

                // A failed estimate is reported as a non-terminating error without returning
                // early, so the loop below still writes any results that came back.
                if (splitEstimateResponse.Message.SDError != SnapDriveError.SDSUCCESS)
                {
                    bOperationSuccess = false;
                    WriteError(new ErrorRecord(new Exception(splitEstimateResponse.Message.Message),
                        splitEstimateResponse.Message.SDError.ToString(), ErrorCategory.InvalidResult, this));
                }

                foreach (SplitEstimateResult splitEstimateResult in splitEstimateResponse.SplitEstimateResults)
                {
                    // The debug line names all requested resources rather than the one this result
                    // belongs to, so the same list is repeated for every result.
                    WriteDebug(string.Format("Estimate for resource: {0}", string.Join(",", splitEstimateRequest.StorageResources.Select(SDStorageResource => SDStorageResource.ResourceName).ToArray())));
                    WriteObject(splitEstimateResult);
                }

            }
            catch (Exception e)
            {
                bOperationSuccess = false;
                // The new error keeps the original exception's message and uses the shared
                // VOLUMESPLIT_FAILED resource text as its id; the finally block still runs after
                // this throw.
                ThrowTerminatingError(new ErrorRecord(new Exception(e.Message), SDResources.VOLUMESPLIT_FAILED, ErrorCategory.InvalidResult, this));
            }
            finally
            {
                WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }
    }
}

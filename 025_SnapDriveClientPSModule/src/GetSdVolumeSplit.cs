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
    ///This cmdlet Get Volume Clone Split Status.
    /// <para type="description">The Get-SdVolumeCloneSplit cmdlet gets the status of Volume Clone Split Job Id, 
    /// which is started by New-SdCloneVolume cmdlet with SeparateMetadata as true operation.</para>
    /// <para type="synopsis"/>
    ///</summary>
    ///
    /// <example>   
    /// <code>PS C:\>Get-SdVolumeCloneSplit -JobId job1 -StorageSystem svm1</code> 
    /// <para>Gets the status of Volume Clone Split Job job1</para>
    /// <para>The above example gets the status of Volume Clone Split Job job1</para>
    /// </example>
    ///
    /// <example>  
    /// <para/>
    /// <code>PS C:\>Get-SdVolumeCloneSplit -Path "svm1:/C:/fs1/vol1","svm1:/C:/fs1/vol2"</code> 
    /// <para>Gets the status of LUN with the path c:\fs1\vol1 and c:\fs1\vol2 which is present in vserver svm1</para>
    /// <para>The above example gets the status of LUN with the path c:\fs1\vol1 which is present in volume vol1
    /// which is present in vserver svm1 and LUN path c:\fs1\vol2 which is present in volume vol2 which
    /// is present in vserver svm1</para> 
    /// </example>
    /// 
    ///<para type="link">New-SdCloneVolume</para>
    [OutputType(typeof(SplitStatusResult))]
    [Cmdlet(VerbsCommon.Get, "SdVolumeCloneSplit", SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.Medium)]
    public class GetSdVolumeSplit : SdVolumeSplitCmdlet
    {
        /// <summary>
        /// <para>JobId</para>
        /// </summary>
        [Parameter(ParameterSetName = "Job", Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Comma separated list of Job Ids to get the status of split.")]
        [Alias("job")]
        public string[] JobId
        {
            get;
            set;
        }

        /// <summary>
        /// <para>StorageSystem</para>
        /// </summary>
        [Parameter(ParameterSetName = "Job", Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Restrict the results to the specified Storage system.")]
        [Alias("vsserver")]
        public string StorageSystem
        {
            get;
            set;
        }

        /// <summary>
        /// ProcessRecord method.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                                SDCloneSplitStatusRequest splitStatusRequest = new SDCloneSplitStatusRequest();

                // A non-empty Path takes precedence, so when both Path and JobId are bound the job
                // parameters are ignored and not validated.
                if (this.Path != null && this.Path.Count() > 0)
                {
                    // Paths are resolved and validated before anything is sent, so a bad path
                    // fails here through the catch block without contacting the service.
                    List<SDStorageResource> resources = GetResources();
                    ValidatePath(resources);
                    splitStatusRequest.StorageResources = resources.ToArray();

                    WriteVerbose(string.Format(SDResources.VOLUMESPLIT_STATUS, string.Join(",", splitStatusRequest.StorageResources.Select(SDStorageResource => SDStorageResource.ResourceName).ToArray())));
                }
                else
                {
                    // Only reached when no Path was given; the job parameter set needs both the
                    // job ids and the storage system.
                    ValidateJobandStorageSystem(this.JobId, this.StorageSystem);

                    splitStatusRequest.JobId = this.JobId;
                    splitStatusRequest.StorageSystem = this.StorageSystem;

                }

                SDCloneSplitStatusResponse splitStatusResponse = null;

                // Standalone mode calls the local provider in process; otherwise the request goes
                // over a WCF channel to the remote service on Host and Port.
                if(SdCmdlet.IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    splitStatusResponse = SnapDrive.Pelnetia.ServiceProviders.ServiceProviderFactory.CloneSplitServiceProvider.SDCloneSplitStatus(splitStatusRequest);                    
                }
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");

                    // The using block disposes the channel as soon as the single call returns,
                    // including when the call throws.
                    using (var channel = SdProxyFactory.GetSDCloneSplitProxy(this.Host, Port))
                    {
                        splitStatusResponse = channel.Proxy.SDCloneSplitStatus(splitStatusRequest);
                    }
                }

                // A service-side failure is written as a non-terminating error and execution
                // continues, so any results in the response are still written below.
                if (splitStatusResponse.Message.SDError != SnapDriveError.SDSUCCESS)
                {
                    bOperationSuccess = false;
                    WriteError(new ErrorRecord(new Exception(splitStatusResponse.Message.Message),
                        splitStatusResponse.Message.SDError.ToString(), ErrorCategory.InvalidResult, this));
                }

                // The status line is repeated once per result; with three results it is logged
                // three times.
                foreach (SplitStatusResult splitStatusResult in splitStatusResponse.SplitStatusResults)
                {
                    // This tests Path for null only, so an empty Path array takes this branch
                    // while the request carried job ids and no storage resources.
                    if (this.Path != null)
                    {
                        WriteDebug(string.Format("Status Split for resource: {0}", string.Join(",", splitStatusRequest.StorageResources.Select(SDStorageResource => SDStorageResource.ResourceName).ToArray())));
                    }
                    else
                    {
                        WriteDebug(string.Format("Status Split for job(s): {0}", string.Join(",", splitStatusRequest.JobId)));
                    }
                    
                    WriteObject(splitStatusResult);
                }

                base.ProcessRecord();

            }
            catch (Exception e)
            {
                // Any exception, including one from validation or the channel, becomes a
                // terminating error that keeps only the original message.
                bOperationSuccess = false;
                ThrowTerminatingError(new ErrorRecord(new Exception(e.Message), SDResources.VOLUMESPLIT_FAILED, ErrorCategory.InvalidResult, this));
            }
            finally
            {
                // This runs after the terminating error as well, so the final status is always
                // reported.
                WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }

    }
}

/*
 * Looks up the storage footprint of one NFS export, given its junction path and one or more data
 * paths, and writes each footprint in the returned graph to the pipeline. ProcessRecord wraps the
 * inputs into a single SDNASDir resource inside an SDGetStorageRequest. It sends that request to
 * the local storage footprint provider or through a storage resolution web-service channel. It
 * then reports footprints for a successful result, a non-terminating error for each failed result,
 * or one error when no results come back. Exceptions become terminating errors, and a shared flag
 * records whether anything failed for the final verbose status message.
 */
using System;
using System.Management.Automation;
using System.Collections.Generic;
using SMCoreContracts;
using SMCoreContracts.Storage;
using resx = SnapDrive.Resources;
using settings = SnapDrive.Pelnetia.Common.Configuration;
using system = System.Configuration;
using sdproxy = SnapDrive.Proxy;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Pelnetia.ServiceProviders;
using System.Linq;

namespace SnapDrive.Client.PSModule
{
    /// <summary>
    /// This class will implement the Get-SdNfsExport cmdlet.
    /// </summary>
     [Cmdlet(VerbsCommon.Get, SdCmdletNouns.NfsExport, SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.Low)]
     [OutputType("SMCoreContracts.SDStorageFootprint")]
    public class GetSDNfsExports : SdCmdlet
    {   
        #region Parameters
        /// <summary>
        /// Set false by a failed result, an empty response or an exception, and never set back, so
        /// after one failure every later record in the same pipeline run also reports failure in
        /// the finally block.
        /// </summary>
        private bool bOperationSuccess = true;

        /// <summary>
        /// Parameter contains the Nfs data lifs. Multiple dataLifs can be
        /// provided in the command, separated with comma
        /// </summary>
        [Alias("data")]
        [ValidateNotNullOrEmpty]
        [Parameter(Position = 0, Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Comma seperated list of Nfs Data Lifs")]
        public string[] DataPaths { get; set; }

        /// <summary>
        /// Parameter contains the export path(Junction path)
        /// of the NFS volume
        /// </summary>
        [Parameter(Position = 1, Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Junction paths of the nfs exports")]
        [ValidateNotNullOrEmpty]
        [Alias("junction")]
        public string ExportPath { get; set; }
        #endregion
        #region Methods
        
        /// <summary>
        /// BeginProcessing Method
        /// This method writes a debug message before performing the Get-SdNfsExport 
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
                WriteDebug("Begin GetSdNfsExport ProcessRecord");
                List<SDStorageResource> resources = new List<SDStorageResource>();
                SDNASDir dir = new SDNASDir();
                dir.ResourceType = ResourceType.SDNASDir;
                // The one ExportPath value is copied into both the resource name and the
                // ExportPath field of the directory resource.
                dir.ResourceName = ExportPath;
                List<SmDataPath> dPaths = new List<SmDataPath>();
                // Each data path string becomes its own SmDataPath, in input order; for example,
                // two values on the command line give a DataPaths list of two entries on the
                // single directory resource.
                foreach (string dataPath in DataPaths)
                {
                    dPaths.Add(new SmDataPath(dataPath));
                }
                dir.DataPaths = dPaths;
                dir.ExportPath = ExportPath;
                resources.Add(dir);

                // The request holds just the one directory resource built above.
                SDGetStorageRequest storageRequest = new SDGetStorageRequest(resources);

                #region inovking data channel
                SDGetStorageResponse response = null;

                // Both branches write GETSDSTO_REQUESTING_13 before calling SDGetStorage. In
                // web-service mode the using block disposes the channel to this.Host after the
                // response has been received.
                if (IsStandaloneMode())
                {
					WriteDebug("Standalone Mode. The SDW API will be invoked.");			  
                    WriteVerbose(resx.SDResources.GETSDSTO_REQUESTING_13);
                    response = ServiceProviderFactory.StorageFootprintServiceProvider.SDGetStorage(storageRequest);
                }                					
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    using (sdproxy.SdChannel<sdproxy.SDStorageResolutionChannel> channel = sdproxy.SdProxyFactory.GetStorageResolutionProxy(this.Host))
                    {
                        WriteVerbose(resx.SDResources.GETSDSTO_REQUESTING_13);
                        response = channel.Proxy.SDGetStorage(storageRequest);
                    }
                }				
                               
                WriteVerbose(resx.SDResources.GETSDSTO_OBTAINEDST_14);

                // A null response, a null result list and an empty one all fall to the else
                // branch. Each of these produces a single non-terminating error rather than a
                // terminating one, so the cmdlet goes on to the next pipeline record.
                if (response != null && response.GetStorageResults != null
                    && response.GetStorageResults.Count() != 0)
                {
                    foreach (SDGetStorageResult result in response.GetStorageResults)
                    {
                        // The check uses AND, so both a success code and an object graph are
                        // needed to enter this branch; anything else is reported as an error.
                        if (result.SDError == (int)SDError.Success && result.StorageObjectGraph != null)
                        {
                            foreach (SDStorageFootprint footPrint in result.StorageObjectGraph.Graph)
                            {
                                // Passing true makes PowerShell enumerate the footprint if it is a
                                // collection, writing its items one by one instead of as a single
                                // object.
                                WriteObject(footPrint, true);
                            }
                        }
                        else
                        {
                            bOperationSuccess = false;
                            // The error names the failed resource through
                            // result.HostResource.ResourceName and uses that host resource as the
                            // error's target object.
                            WriteError(new ErrorRecord(new PelnetiaException(string.Format(resx.SDResources.GETSDSTO_FAILEDTOGE_15, result.HostResource.ResourceName)), resx.SDResources.GETSDSTO_FAILEDTOGE_16, ErrorCategory.ObjectNotFound, result.HostResource));
                        }

                    }
                }
                else
                {
                    bOperationSuccess = false;
                    // The message embeds the request's ToString() output, so its wording depends
                    // on how SDGetStorageRequest formats itself.
                    string resourceMessage = string.Format(resx.SDResources.GETSDSTO_FAILEDTOGE_17, storageRequest != null ? storageRequest.ToString() : resx.SDResources.GETSDSTO_NULL_18);
                    WriteError(new ErrorRecord(new PelnetiaException(resourceMessage), resourceMessage, ErrorCategory.ConnectionError, storageRequest));
                }

                #endregion
            }
            catch (PipelineStoppedException pipelineError)
            {
                // A stopped pipeline is raised again with its own error record, so the stop is not
                // reported as a storage lookup failure.
                bOperationSuccess = false;
                ThrowTerminatingError(pipelineError.ErrorRecord);
            }
            catch (Exception eException)
            {
                bOperationSuccess = false;
                // Other exceptions keep only their message and are reported under the
                // GETSDSTO_FAILEDTOGE_17 identifier with the ConnectionError category.
                ThrowTerminatingError(new ErrorRecord(new Exception(eException.Message), SnapDrive.Resources.SDResources.GETSDSTO_FAILEDTOGE_17, ErrorCategory.ConnectionError, this));
            }
            finally
            {
                WriteDebug("End GetSdNfsExport ProcessRecord");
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
        #endregion
    }
}

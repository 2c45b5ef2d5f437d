/*
 * Builds an ALUA path query from the optional Paths parameter and sends it through one of three
 * routes: the in-process provider in standalone mode, the SMS Web API when SMSession is set, or
 * else a web service proxy for Host and Port. It then writes each returned SDAluaDisk to the
 * pipeline. The bOperationSuccess field is cleared by every failure branch and by the catch block,
 * and the finally block reads it to report the outcome.
 */
using SnapDrive.Pelnetia.ServiceProviders;
using SMCoreContracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using SnapDrive.Resources;
using SnapDrive.Proxy;

namespace SnapDrive.Client.PSModule
{
    /// <summary>
    /// Gets the list of ALUA enabled paths.
    /// Outputs a list of SDALUADisk objects based on filter criteria
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "SdAluaPaths", SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.High)]
    [OutputType(typeof(SDAluaDisk))]
    public class GetSdAluaPaths : SdCmdlet
    {
        /// <summary>
        /// Gets or sets Drive letter or mount point of the filesystem
        /// If the parameter is not binded, all ALUA paths will be returned
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "Drive letter or mount point of the filesystem")]
        [Alias("MountPoints")]
        public string[] Paths { get; set; }

        // by default, operation is successful
        // After each parameter is acted on, if operation is unsuccessful, set this false
        bool bOperationSuccess = true;

        protected override void BeginProcessing()
        {
            WriteDebug(string.Format("{0} begin processing", this.MyCmdletName));
            base.BeginProcessing();
        }

        protected override void ProcessRecord()
        {
            try
            {
                GetSdAluaPathsResponse response = null;
                var request = new GetSdAluaPathsRequest();
                // When Paths is null or empty, the request is sent with this empty list instead of
                // null.
                request.MountPaths = new List<string>();
                if (Paths != null && Paths.Count() > 0)
                {
                    WriteDebug("Adding mount paths...");
                    // The bound array is copied into a new list, so the request holds its own
                    // collection.
                    List<string> paths = new List<string>();
                    paths.AddRange(Paths);
                    request.MountPaths = paths;
                }

                else
                {
                    WriteDebug("No mount paths...");
                }

                //Standalone run
                if (IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    response = ServiceProviderFactory.AluaManagementServiceProvider.GetSdAluaPaths(request);
                }

                else if (!string.IsNullOrEmpty(SMSession))
                {
                    // Only the SMS Web API route stamps the host name onto the request, just
                    // before the proxy is built.
                    SetHostName(request);
                    //SMS Web API mode for smsa
                    WriteDebug("SMS Web API mode. The Web API will be invoked.");
                    var web = new SMSWebAPIProxy<GetSdAluaPathsRequest, GetSdAluaPathsResponse>(this.SMSession);
                    response = web.GetSdAluaPaths(request);
                }

                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    // The proxy wrapper is disposed as soon as the single call returns.
                    using (var dispose = SdProxyFactory.GetSDAluaManagementProxy(this.Host, Port))
                    {
                        response = dispose.Proxy.GetSdAluaPaths(request);
                    }
                    
                }

                // A null Result is reported as an unknown failure, because there is no error code
                // or message to show.
                if (response.Result != null)
                {
                    if (response.Result.SDError == 0)
                    {
                        WriteVerbose("Got ALUA-enabled disks successfully");
                        if (response.AluaDisks.Count > 0)
                        {
                            foreach (SDAluaDisk disk in response.AluaDisks)
                            {
                                // The second argument makes WriteObject enumerate the object if it
                                // is a collection, so its items go out one by one.
                                WriteObject(disk, true);
                            }
                        }

                        else
                        {
                            WriteVerbose("No Alua Disks found");
                        }
                    }

                    else
                    {
                        // The server message is appended directly to the resource text, with no
                        // separator added.
                        string err = SDResources.ALUA_GET_FAILED;

                        if (!string.IsNullOrEmpty(response.Result.Message))
                        {
                            err += response.Result.Message;
                        }

                        // The error written here is non-terminating, so the pipeline keeps running
                        // and only the status flag records the failure.
                        bOperationSuccess = false;
                        WriteError(new ErrorRecord(new Exception(err), SDResources.ALUA_GET_FAILED, ErrorCategory.InvalidOperation, this));
                    }
                }

                else
                {
                    bOperationSuccess = false;
                    WriteError(new ErrorRecord(new Exception(SDResources.ALUA_GET_FAILED), "Unknown Error", ErrorCategory.InvalidOperation, this));
                }

                base.ProcessRecord();
            }
            catch (Exception e)
            {
                bOperationSuccess = false;
                // Only the exception message is kept in the new error record, and the terminating
                // error ends the pipeline.
                ThrowTerminatingError(new ErrorRecord(new Exception(e.Message), SDResources.ALUA_GET_FAILED, ErrorCategory.InvalidOperation, this));
            }
            finally
            {
              // This runs after both the normal and the terminating path, so the status line is
              // always written.
              WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }

        protected override void EndProcessing()
        {
            WriteDebug(string.Format("{0} end processing", this.MyCmdletName));
            base.EndProcessing();
        }
    }
}

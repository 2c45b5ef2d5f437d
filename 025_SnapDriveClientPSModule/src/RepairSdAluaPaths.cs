/*
 * Implements a PowerShell cmdlet that asks a service to restore Active/Optimized access on
 * ALUA-enabled disks, optionally limited to the given mount paths, and writes each disk it returns
 * to the pipeline. ProcessRecord copies Paths into a request and then picks a transport in
 * priority order: the in-process provider when IsStandaloneMode() is true, the Web API proxy when
 * SMSession is non-empty, and otherwise a channel to Host and Port. The response's Result decides
 * between emitting disks and writing a non-terminating error, and any exception becomes a
 * terminating error. bOperationSuccess is shared between the try and finally blocks, so the
 * closing status message reflects a caught exception or a missing Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using SnapDrive.HostUtilities;
using SnapDrive.Proxy;
using SnapDrive.Pelnetia.ServiceProviders;
using SnapDrive.Pelnetia.Common.Logging;
using SMCoreContracts;
using resources = SnapDrive.Resources.SDResources;

namespace SnapDrive.Client.PSModule
{
    [Cmdlet(VerbsDiagnostic.Repair, "SdAluaPaths", SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.High)]
    [OutputType(typeof(SDAluaDisk))]
    public class RepairSdAluaPaths : SdCmdlet
    {
        /// <summary>
        /// Optional, so when Paths is null or empty the request still goes out, carrying an empty
        /// MountPaths list.
        /// </summary>
        [Parameter(ValueFromPipelineByPropertyName = true, Mandatory = false, HelpMessage = "Drive letter or mount point of the filesystem to fix path")]
        [Alias("MountPoints")]
        public String[] Paths { get; set; }

        /// <summary>
        /// Read only in the finally block of ProcessRecord. It is set false when an exception is
        /// caught or Result is null, and it stays true when the service returns a nonzero SDError.
        /// </summary>
        private Boolean bOperationSuccess = true;   //This variable will be set to false when there is an exception in the code
        protected override void BeginProcessing()
        {
            WriteDebug(String.Format("{0} begin processing", MyCmdletName));
            base.BeginProcessing();
        }

        protected override void ProcessRecord()
        {
            try
            {
                RepairSdAluaPathsResponse resp = null;
                RepairSdAluaPathsRequest req = new RepairSdAluaPathsRequest();
                // Initialised before the Paths check so the request never carries a null
                // MountPaths.
                req.MountPaths = new List<String>();

                // For example, Paths = {"E:\", "C:\mnt\data"} sends both entries in the order
                // given.
                if (Paths != null && Paths.Count() > 0)
                {
                    WriteDebug("Adding mount paths...");
                    List<string> mountpaths = new List<string>();
                    mountpaths.AddRange(Paths);
                    req.MountPaths = mountpaths;
                }
                else
                {
                    WriteDebug("No mount paths...");
                }

                WriteVerbose("The following tasks will be performed:");
                WriteVerbose("1. Detect a data mobility event that will make paths to ALUA-enabled disks to be Active/Unoptimized");
                WriteVerbose("2. Restore Active/Optimized access to the ALUA-enabled disks whose paths are not optimized");
                WriteVerbose("Please wait ..");

                // Standalone mode wins even when SMSession is set. The Web API is used only
                // outside standalone mode with a non-empty SMSession, and the Host and Port
                // channel is the fallback.
                if (IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    resp = SnapDrive.Pelnetia.ServiceProviders.ServiceProviderFactory.AluaManagementServiceProvider.RepairSdAluaPaths(req);
                }
                else if (!String.IsNullOrEmpty(SMSession))
                {
                    // Only the Web API branch stamps the host name on the request.
                    SetHostName(req);
                    WriteDebug("SMS Web API mode. The Web API will be invoked.");
                    SMSWebAPIProxy<RepairSdAluaPathsRequest, RepairSdAluaPathsResponse> SMProxy = new SMSWebAPIProxy<RepairSdAluaPathsRequest, RepairSdAluaPathsResponse>(SMSession);
                    resp = SMProxy.RepairSdAluaPaths(req);
                }
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    // The using block disposes the channel whether the call returns or throws.
                    using (SdChannel<SDAluaManagementChannel> client = SdProxyFactory.GetSDAluaManagementProxy(Host, Port))
                    {
                        resp = client.Proxy.RepairSdAluaPaths(req);
                    }
                }

                // Check if the service returned success
                if (resp.Result != null)
                {
                    // Zero means success; any other code takes the error branch below.
                    if (resp.Result.SDError == 0)
                    {
                        WriteVerbose("Set optimized path for ALUA-enabled disk successfully");
                        if (resp.AluaDisks.Count > 0)
                        {
                            foreach (SDAluaDisk disk in resp.AluaDisks)
                            {
                                // Passing true makes PowerShell enumerate the disk if it is a
                                // collection, so each item reaches the pipeline separately.
                                WriteObject(disk, true);
                            }
                        }
                        else
                        {
                            WriteVerbose("No Alua Disk fixed to have optimized path");
                        }
                    }
                    else
                    {
                        string strErrorMesg = resources.ALUA_SET_FAILED;
                        if (!String.IsNullOrEmpty(resp.Result.Message))
                        {
                            // The service text is appended straight after the resource message,
                            // and no separator is added here.
                            strErrorMesg += resp.Result.Message;
                        }
                        WriteError(new ErrorRecord(new Exception(strErrorMesg), resources.ALUA_SET_FAILED, ErrorCategory.InvalidResult, this));
                    }
                }
                else
                {
                    bOperationSuccess = false;
                    WriteError(new ErrorRecord(new Exception(resources.ALUA_SET_FAILED), "Unknown Error", ErrorCategory.InvalidResult, this));
                }

                base.ProcessRecord();
            }
            catch (Exception e)
            {
                bOperationSuccess = false;
                // Only the exception message is kept, not the original exception or its stack
                // trace. The finally block still runs before the error leaves the cmdlet.
                ThrowTerminatingError(new ErrorRecord(new Exception(e.Message), resources.ALUA_SET_FAILED, ErrorCategory.InvalidResult, this));
            }
            finally
            {
                // Runs after success, after a written error or as the terminating error unwinds.
                WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }

        protected override void EndProcessing()
        {
            WriteDebug(String.Format("{0} end processing", MyCmdletName));
            base.EndProcessing();
        }
    }
}

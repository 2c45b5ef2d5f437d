/*
 * Implements the Get-SdInfo cmdlet, which reports the SnapDrive version and, with -Details, the
 * hosted web services and their interfaces. ProcessRecord brackets ProcessRecordExec with debug
 * messages. ProcessRecordExec calls InvokeOperation and turns a false result or any exception into
 * a terminating error, recording the outcome in the bOperationSuccess field for the final status
 * message. InvokeOperation sends an empty info request either to the in-process service provider
 * (standalone mode) or through a proxy built from Host and Port. It then hands the response to
 * WriteGetResponse, which writes the results to the pipeline as strings.
 */
using System;
using System.Management.Automation;
using SMCoreContracts;
using SnapDrive.Pelnetia.ServiceProviders;
using SnapDrive.Proxy;
using SnapDrive.Resources;

namespace SnapDrive.Client.PSModule
{
    [Cmdlet(VerbsCommon.Get, "SdInfo", ConfirmImpact = ConfirmImpact.None, SupportsShouldProcess = false, DefaultParameterSetName = "ByNameSet")]
    [OutputType("SMCoreContracts.SDAdmin")]
    public class GetSdInfo : SdCmdlet
    {
        
        #region params
        /// <summary>
        /// Supplying -Details moves the call from the default "ByNameSet" into the "Details"
        /// parameter set. WriteGetResponse then also lists each web service and its interfaces.
        /// </summary>
        [Parameter(ParameterSetName = "Details", Position = 0, Mandatory = false, ValueFromPipelineByPropertyName = true)]
        public SwitchParameter Details { get; set; }

        #endregion params

        #region member variables

        /// <summary>
        /// Starts true and is cleared on a failure in ProcessRecordExec, whose finally block reads
        /// it to choose the status message. Nothing resets it, so once cleared it stays false for
        /// the rest of this instance's life.
        /// </summary>
        private bool bOperationSuccess = true;

        #endregion member variables

        #region cmdlet_execution

        /// <summary>
        /// Processing during the cmdlet execution pipeline.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                WriteDebug(String.Format("{0} ProcessRecord begin", MyCmdletName));

                ProcessRecordExec();

                base.ProcessRecord();
            }
            finally
            {
                // Sits in finally so the end marker is written even when ProcessRecordExec raises
                // a terminating error.
                WriteDebug(String.Format("{0} ProcessRecord end", MyCmdletName));
            }
        }

        #endregion cmdlet_execution

        #region methods


        #region execution

        private bool ProcessRecordExec()
        {
            string sExitMessage = string.Empty;
            string sDetailMessage = string.Empty;

            try
            {
                WriteDebug(String.Format("Proceeding with {0} after input validation", MyCmdletNameBracketed));

                if (false == InvokeOperation() )
                {
                    bOperationSuccess = false;

                    // Two resource format strings are joined, then formatted with the cmdlet name
                    // as the only argument.
                    sDetailMessage = SDResources.GETSDSTO_THE0OPERAT_20 + SDResources.GETSDSTO_THELOGSWIN_21;
                    sExitMessage = string.Format(sDetailMessage, MyCmdletName);

                    ThrowTerminatingError(new ErrorRecord(new Exception(sExitMessage),
                                                          sExitMessage,
                                                          ErrorCategory.OpenError,
                                                          this)
                                         );
                    // ThrowTerminatingError throws, so this return is there only because every
                    // path of a bool method must return a value.
                    return false;
                }

                WriteDebug("Invoke successful.");
                return true;

            }
            catch (Exception exception)
            {
                bOperationSuccess = false;
                
                sDetailMessage = SDResources.GETSDSTO_ANERROROCC_22 + SDResources.GETSDSTO_REPORTSLOG_23;
                // This format gets two arguments: the cmdlet name and the full exception text,
                // which includes the stack trace.
                sExitMessage = string.Format(sDetailMessage, MyCmdletName, exception.ToString());

                WriteDebug(sExitMessage);

                ThrowTerminatingError(new ErrorRecord(new Exception(sExitMessage),
                                                      sExitMessage,
                                                      ErrorCategory.OpenError,
                                                      this)
                                     );
                return false;
            }
            finally
            {
                // Runs whether the method returns or throws, so the verbose status reflects
                // bOperationSuccess as it stands when the method leaves.
                WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }

        /// <summary>
        /// Perform the Get operation.
        /// </summary>
        /// <returns></returns>
        private bool InvokeOperation()
        {
            // Get
            SDAdminGetWebServicesInfoRequest requestADMIN_GET = new SDAdminGetWebServicesInfoRequest();
            WriteDebug("Request:");

            SDAdminGetWebServicesInfoResponse responseGet = new SDAdminGetWebServicesInfoResponse();

            WriteVerbose("Retrieving WebServicesInfo");

            if (SdCmdlet.IsStandaloneMode())
            {
                WriteDebug("Standalone Mode. The SDW API will be invoked.");
                // In standalone mode the request goes straight to the in-process admin service
                // provider; Host and Port play no part.
                responseGet = ServiceProviderFactory.AdminServiceProvider.SDAdminGetWebServicesInfo(requestADMIN_GET);
            }
            else
            {
                WriteDebug("Webservice Mode. The Webservice API will be invoked");

                // A proxy is created for Host and Port on each call and disposed by the using
                // block once the single request returns.
                using (var sdAdminProxy = SdProxyFactory.GetSDAdminInfoProxy(Host, Port))
                {
                    responseGet = sdAdminProxy.Proxy.SDAdminGetWebServicesInfo(requestADMIN_GET);
                }
            }

            WriteGetResponse(responseGet);
            return true;

        }
        private void WriteGetResponse(SDAdminGetWebServicesInfoResponse responseGet)
        {
            if ((null == responseGet) || 
                (null == responseGet.SnapDriveVersion) ||
                (null == responseGet.WebServicesInfo) 
                )
            {
                WriteWarning(SDResources.GETSDSTO_UNEXPECTED_27);
            }
            // For a version whose ToString gives X, the pipeline receives the single string
            // "Version: X" followed by a newline.
            string variableOutput = String.Format("Version: {0}\n", (responseGet.SnapDriveVersion).ToString());
            WriteObject(variableOutput);

            if (true == Details)
            {
                WriteVerbose("Getting Webservice details.");

                // Each service contributes its name followed by one string per interface. Two
                // services with three interfaces each therefore yield eight objects after the
                // version line.
                foreach (WebServiceInfo webInfo in responseGet.WebServicesInfo)
                {
                    WriteObject(webInfo.ServiceName);
                    foreach (InterfaceInfo ssInfo in webInfo.Interfaces)
                    {
                        WriteObject(ssInfo.ToString());
                    }
                }
            }
        }

        #endregion execution

        #endregion methods
    }
}

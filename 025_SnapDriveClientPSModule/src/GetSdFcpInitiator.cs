/*
 * Lists the host's Fibre Channel HBA port attributes as pipeline objects. ProcessRecord builds a
 * request that carries only the host name, logs it with ShowRequest, and sends it in-process,
 * through the SMS web API, or through a service channel opened to Host and Port. WriteResponse
 * then sorts the returned list and writes each entry. A null reply, a null message, or an
 * unexpected error code becomes a terminating error.
 */
namespace SnapDrive.Client.PSModule
{
    using System;
    using System.Management.Automation;
    using System.Net.Http;

    using SMCoreContracts;
    using SMCoreContracts.FCPManagement;
    using SnapDrive.Client.Constants;
    using SnapDrive.Pelnetia.Common.Configuration;
    using SnapDrive.Pelnetia.Common.Infrastructure;
    using SnapDrive.Pelnetia.ServiceProviders;
    using SnapDrive.Proxy;
    using Res = SnapDrive.Resources;

    /// <summary>
    /// SupportsShouldProcess is declared, but ProcessRecord never calls ShouldProcess, so -WhatIf
    /// does not stop the query.
    /// </summary>
    [CmdletAttribute(Constants.Cmdlet.Get, Constants.CmdletNoun.SdFCPInitiator, SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.Low)]
    [OutputType(new string[] { "SMCoreContracts.FCPManagement.FCFibrePortHBAAttribute" })]
    public class GetSdFcpInitiator : SdCmdlet
    {
        protected override void ProcessRecord()
        {
            WriteDebug(String.Format("{0} ProcessRecord begin", MyCmdletNameBracketed));
            WriteVerbose(String.Format(Res::SDResources.SD_PROCESSING_INPUT));

            // create the request object
            SDGetFCPInitiatorRequest request = new SDGetFCPInitiatorRequest();
            // The host name is the only input, because this cmdlet defines no parameters of its
            // own.
            request.HostName = Host;

            ShowRequest(request);

            try
            {
                SDGetFCPInitiatorResponse response = null;

                // The branches run in priority order: standalone first, then an SMS session if
                // SMSession is non-empty, otherwise the web service at Host and Port.
                if (IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    SDFCPManagementServiceProvider fcpMgmt = new SDFCPManagementServiceProvider();
                    response = fcpMgmt.SDGetFCPInitiator(request);
                }
                else if (!string.IsNullOrEmpty(SMSession))
                {
                    // In SMS mode, SetHostName(request) is called before the web proxy sends the
                    // request.
                    SetHostName(request);
                    WriteDebug("SMS Web API mode. The Web API will be invoked.");
                    SMSWebAPIProxy<SDGetFCPInitiatorRequest, SDGetFCPInitiatorResponse> webProxy =
                        new SMSWebAPIProxy<SDGetFCPInitiatorRequest, SDGetFCPInitiatorResponse>(SMSession);
                    response = webProxy.GetFCPInitiator(request);
                }
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    // The channel is disposed when the using block ends, even if the call throws.
                    using (SdChannel<IFCPManagementChannel> fcpMgmtProxy = SdProxyFactory.GetFcpManagementProxy(this.Host, Port))
                    {
                        response = fcpMgmtProxy.Proxy.SDGetFCPInitiator(request);
                    }
                }

                WriteResponse(response);
            }
            catch (PipelineStoppedException)
            {
                throw;
            }
            catch (System.Exception e)
            {
                string error = String.Format(Res::SDResources.SDGET_FCP_INITIATORS_FAILED_1);
                error += e.Message;
                // The exception holds only the resource text, while the error id also carries the
                // original exception message.
                ThrowTerminatingError(new ErrorRecord(new ArgumentException(Res::SDResources.SDGET_FCP_INITIATORS_FAILED_1), error, ErrorCategory.InvalidOperation, this));
            }

            WriteDebug(String.Format("{0} ProcessRecord end", MyCmdletNameBracketed));
        }

        // Logs the request to the debug stream. The empty catch keeps a logging failure from
        // blocking the query.
        private void ShowRequest(SDGetFCPInitiatorRequest request)
        {
            try
            {
                WriteVerbose(Res::SDResources.SDGET_FCP_INITIATORS_REQUEST);

                if (request == null)
                {
                    return;
                }

                WriteDebug("Request: ");
                WriteDebug(String.Format("  ParameterSet:           {0}", ParameterSetName));
                WriteDebug(string.Format("  HostName:              {0}", request.HostName));
            }
            catch
            {
            }
        }

        private void WriteResponse(SDGetFCPInitiatorResponse responseGetFcpInitiator)
        {
            string error = string.Empty;

            // A reply whose Message text is null is rejected even if its code would mean success.
            if (null == responseGetFcpInitiator || null == responseGetFcpInitiator.Message || null == responseGetFcpInitiator.Message.Message)
            {
                error = String.Format(Res::SDResources.SDGET_FCP_INITIATORS_FAILED_WITH_NULL_RESULT);
                ThrowTerminatingError(new ErrorRecord(new ArgumentException(error), error, ErrorCategory.InvalidOperation, this));
                return;
            }

            switch ((SDAPIErrors)responseGetFcpInitiator.Message.SDError)
            {
                // SD_WARNING_API_NOT_SUPPORTED falls through to the success handling, so a host
                // without the API returns whatever list it sent, or nothing if the list is null.
                case SDAPIErrors.SDAPI_SUCCESS:
                case SDAPIErrors.SD_WARNING_API_NOT_SUPPORTED:
                    if (responseGetFcpInitiator.FCFibrePortHBAAttributes != null)
                    {
                        // The list is sorted in place before output, so the objects come out in
                        // the element type's own sort order rather than in the order they arrived.
                        responseGetFcpInitiator.FCFibrePortHBAAttributes.Sort();
                        foreach (FCFibrePortHBAAttribute sdIscsiInitiatorSession in responseGetFcpInitiator.FCFibrePortHBAAttributes)
                        {
                            WriteObject(sdIscsiInitiatorSession);
                        }
                    }
                    break;

                default:
                    // For any other code, the message combines the server's text with the
                    // description that GetSDErrorCodeMessage gives for that code.
                    error = String.Format(Res::SDResources.SDGET_FCP_INITIATORS_FAILED_WITH_ERROR, responseGetFcpInitiator.Message.Message, ((SDAPIErrors)responseGetFcpInitiator.Message.SDError).GetSDErrorCodeMessage());
                    ThrowTerminatingError(new ErrorRecord(new ArgumentException(error), error, ErrorCategory.InvalidOperation, this));
                    break;
            }
        }
    }
}

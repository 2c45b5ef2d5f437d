/*
 * Lists the host's iSCSI initiator sessions as pipeline objects. ProcessRecord builds a request
 * that carries only the host name, logs it with ShowRequest, and picks the in-process, SMS web
 * API, or service channel back end in that priority order. WriteResponse validates the reply, then
 * sorts and writes the sessions, and turns a null reply or an unexpected error code into a
 * terminating error.
 */
namespace SnapDrive.Client.PSModule
{
    using System;
    using System.Management.Automation;
    using System.Net.Http;

    using SMCoreContracts;
    using SMCoreContracts.iSCSIManagement;
    using SnapDrive.Client.Constants;
    using SnapDrive.Pelnetia.Common.Configuration;
    using SnapDrive.Pelnetia.Common.Infrastructure;
    using SnapDrive.Pelnetia.ServiceProviders;
    using SnapDrive.Proxy;
    using Res = SnapDrive.Resources;

    /// <summary>
    /// SupportsShouldProcess is declared, but ShouldProcess is never called, so -WhatIf does not
    /// stop the query.
    /// </summary>
    [CmdletAttribute(Constants.Cmdlet.Get, Constants.CmdletNoun.SdIscsiInitiator, SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.Low)]
    [OutputType(new string[] { "SMCoreContracts.iSCSIManagement.iSCSIInitiatorSession" })]
    public class GetSdIscsiInitiator : SdCmdlet
    {
        protected override void ProcessRecord()
        {
            WriteDebug(String.Format("{0} ProcessRecord begin", MyCmdletNameBracketed));
            WriteVerbose(String.Format(Res::SDResources.SD_PROCESSING_INPUT));

            // create the request object
            SDGetiSCSIInitiatorRequest request = new SDGetiSCSIInitiatorRequest();
            // The host name from the base cmdlet is the request's only input.
            request.HostName = Host;

            ShowRequest(request);

            try
            {
                SDGetiSCSIInitiatorResponse response = null;

                // Standalone mode wins over an SMS session, and the service channel is used only
                // when neither applies.
                if (IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    SDiSCSIManagementServiceProvider iscsiMgmt = new SDiSCSIManagementServiceProvider();
                    response = iscsiMgmt.SDGetiSCSIInitiator(request);
                }
                else if (!string.IsNullOrEmpty(SMSession))
                {
                    // In SMS mode, SetHostName(request) is called before the web proxy sends the
                    // request.
                    SetHostName(request);
                    WriteDebug("SMS Web API mode. The Web API will be invoked.");
                    SMSWebAPIProxy<SDGetiSCSIInitiatorRequest, SDGetiSCSIInitiatorResponse> webProxy =
                        new SMSWebAPIProxy<SDGetiSCSIInitiatorRequest, SDGetiSCSIInitiatorResponse>(SMSession);
                    response = webProxy.GetIscsiInitiator(request);
                }
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    // The channel is disposed as soon as this single call finishes or throws.
                    using (SdChannel<IiSCSIManagementChannel> iscsiMgmtProxy = SdProxyFactory.GetIscsiManagementProxy(this.Host, Port))
                    {
                        response = iscsiMgmtProxy.Proxy.SDGetiSCSIInitiator(request);
                    }
                }

                WriteResponse(response);
            }
            catch (System.Exception e)
            {
                string error = String.Format(Res::SDResources.SDGET_ISCSI_INITIATORS_FAILED_1);
                error += e.Message;
                ThrowTerminatingError(new ErrorRecord(new ArgumentException(Res::SDResources.SDGET_ISCSI_INITIATORS_FAILED_1), error, ErrorCategory.InvalidOperation, this));
            }

            WriteDebug(String.Format("{0} ProcessRecord end", MyCmdletNameBracketed));
        }

        // Writes the request to the debug stream. Any exception is swallowed so that logging never
        // stops the query.
        private void ShowRequest(SDGetiSCSIInitiatorRequest request)
        {
            try
            {
                WriteVerbose(Res::SDResources.SDGET_ISCSI_INITIATORS_REQUEST);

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

        private void WriteResponse(SDGetiSCSIInitiatorResponse responseGetIscsiInitiator)
        {
            string error = string.Empty;

            // The reply must have a non-null Message text. Otherwise it is rejected before its
            // error code is read.
            if (null == responseGetIscsiInitiator || null == responseGetIscsiInitiator.Message || null == responseGetIscsiInitiator.Message.Message)
            {
                error = String.Format(Res::SDResources.SDGET_ISCSI_INITIATORS_FAILED_WITH_NULL_RESULT);
                ThrowTerminatingError(new ErrorRecord(new ArgumentException(error), error, ErrorCategory.InvalidOperation, this));
                return;
            }

            switch ((SDAPIErrors)responseGetIscsiInitiator.Message.SDError)
            {
                case SDAPIErrors.SDAPI_SUCCESS:
                // A not-supported warning is handled like success, so any sessions returned are
                // written and no error is raised.
                case SDAPIErrors.SD_WARNING_API_NOT_SUPPORTED:
                    if (responseGetIscsiInitiator.iSCSIInitiatorSessions != null)
                    {
                        // The sessions are sorted in place by the element type's own ordering,
                        // then written one object at a time.
                        responseGetIscsiInitiator.iSCSIInitiatorSessions.Sort();
                        foreach (iSCSIInitiatorSession sdIscsiInitiatorSession in responseGetIscsiInitiator.iSCSIInitiatorSessions)
                        {
                            WriteObject(sdIscsiInitiatorSession);
                        }
                    }

                    break;

                default:
                    // For any other code, the error text combines the server message with the
                    // description that GetSDErrorCodeMessage gives for that code.
                    error = String.Format(Res::SDResources.SDGET_ISCSI_INITIATORS_FAILED_WITH_ERROR, responseGetIscsiInitiator.Message.Message, ((SDAPIErrors)responseGetIscsiInitiator.Message.SDError).GetSDErrorCodeMessage());
                    ThrowTerminatingError(new ErrorRecord(new ArgumentException(error), error, ErrorCategory.InvalidOperation, this));
                    break;
            }
        }
    }
}

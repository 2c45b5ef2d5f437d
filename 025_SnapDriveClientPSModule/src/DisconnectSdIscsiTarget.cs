/*
 * Disconnects an iSCSI session from a target node on the host by building one request from the
 * cmdlet's parameters and sending it through one of three back ends. ProcessRecord fills the
 * request, logs it with ShowRequest, asks ShouldProcess for confirmation, picks the back end, and
 * passes the reply to WriteResponse. The back ends are tried in a fixed order: in-process when
 * IsStandaloneMode is true, the SMS web API when SMSession is non-empty, and otherwise a service
 * channel opened to Host and Port. A successful disconnect writes nothing to the pipeline, and
 * every failure ends in a terminating error.
 */
namespace SnapDrive.Client.PSModule
{
    using System;
    using System.Management.Automation;
    using System.Net.Http;

    using SMCoreContracts;
    using SnapDrive.Client.Constants;
    using SnapDrive.Pelnetia.Common.Configuration;
    using SnapDrive.Pelnetia.Common.Infrastructure;
    using SnapDrive.Pelnetia.ServiceProviders;
    using SnapDrive.Proxy;
    using Res=SnapDrive.Resources;
    
    /// <summary>
    /// With SupportsShouldProcess the cmdlet honors -WhatIf and -Confirm. Because the impact is
    /// Low, it does not prompt under the default High ConfirmPreference.
    /// </summary>
    [CmdletAttribute(Constants.Cmdlet.Disconnect, Constants.CmdletNoun.SdIscsiTarget, SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.Low)]
    public class DisconnectSdIscsiTarget : SdCmdlet
    {
        /// <summary>
        /// Both parameters are mandatory and can bind by property name, so a piped object whose
        /// property names or aliases match can supply them.
        /// </summary>
        [Parameter(Position = 1, Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = ParameterHelpMessage.SessionIdentifier)]
        [Alias(Constants.ParameterAlias.SessionID)]
        public string SessionIdentifier { get; set; }

        [Parameter(Position = 2, Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = ParameterHelpMessage.TagetNodeAddress)]
        [Alias(Constants.ParameterAlias.NodeAddress)]
        public string TargetNodeAddress { get; set; }

        protected override void ProcessRecord()
        {
            WriteDebug(String.Format("{0} ProcessRecord begin", MyCmdletNameBracketed));
            WriteVerbose(String.Format(Res::SDResources.SD_PROCESSING_INPUT));

            // create the request object
            SDDisconnectiSCSITargetRequest request = new SDDisconnectiSCSITargetRequest();
            // The host name comes from the base cmdlet's Host. In SMS mode, SetHostName(request)
            // is also called on the request before it is sent.
            request.HostName = Host;
            request.TargetNodeAddress = TargetNodeAddress;
            request.SessionIdentifier = SessionIdentifier;

            // The request is logged before ShouldProcess, so a -WhatIf run still shows it in the
            // debug output.
            ShowRequest(request);

            // If ShouldProcess declines, the method returns before any service is contacted and
            // skips the closing debug line.
            if (!ShouldProcess(TargetNodeAddress))
            {
                return;
            }

            try
            {
                SDDisconnectiSCSITargetResponse response = null;

                // Only the first matching branch runs, so standalone mode takes priority even when
                // an SMS session is set.
                if (IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    SDiSCSIManagementServiceProvider iscsiMgmt = new SDiSCSIManagementServiceProvider();
                    response = iscsiMgmt.SDDisconnectiSCSITarget(request);
                }
                else if (!string.IsNullOrEmpty(SMSession))
                {
                    SetHostName(request);
                    WriteDebug("SMS Web API mode. The Web API will be invoked.");
                    SMSWebAPIProxy<SDDisconnectiSCSITargetRequest, SDDisconnectiSCSITargetResponse> webProxy =
                        new SMSWebAPIProxy<SDDisconnectiSCSITargetRequest, SDDisconnectiSCSITargetResponse>(SMSession);
                    response = webProxy.DisConnectIscsiTarget(request);
                }
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    // The using block disposes the channel right after this single call, including
                    // when the call throws.
                    using (SdChannel<IiSCSIManagementChannel> iscsiMgmtProxy = SdProxyFactory.GetIscsiManagementProxy(this.Host, Port))
                    {
                        response = iscsiMgmtProxy.Proxy.SDDisconnectiSCSITarget(request);
                    }
                }

                // WriteResponse turns every non-success reply into a terminating error and writes
                // nothing on success.
                WriteResponse(response);
            }
            catch (System.Exception e)
            {
                // Exceptions from any back end or from WriteResponse land here. The
                // ArgumentException carries only the resource text, while the error id is that
                // text with e.Message appended.
                string error = String.Format(Res::SDResources.SDDISCONNECT_ISCSI_TARGET_FAILED_1);
                error += e.Message;
                ThrowTerminatingError(new ErrorRecord(new ArgumentException(Res::SDResources.SDDISCONNECT_ISCSI_TARGET_FAILED_1), error, ErrorCategory.InvalidOperation, this));
            }

            WriteDebug(String.Format("{0} ProcessRecord end", MyCmdletNameBracketed));
        }

        /// <summary>
        /// Writes the request fields to the debug stream. The empty catch keeps a logging failure
        /// from stopping the disconnect.
        /// </summary>
        private void ShowRequest(SDDisconnectiSCSITargetRequest request)
        {
            try
            {
                WriteVerbose(Res::SDResources.SDDISCONNECT_ISCSI_TARGET_REQUEST);

                if (request == null)
                {
                    return;
                }

                WriteDebug("Request: ");
                WriteDebug(String.Format("  ParameterSet:          {0}", ParameterSetName));
                WriteDebug(string.Format("  HostName:              {0}", request.HostName));
                WriteDebug(String.Format("  SessionIdentifier:     {0}", request.SessionIdentifier));
                WriteDebug(String.Format("  TargetNodeAddress:     {0}", request.TargetNodeAddress));
            }
            catch
            {
            }
        }

        private void WriteResponse(SDDisconnectiSCSITargetResponse response)
        {
            string error = string.Empty;

            // A reply whose Message text is null is treated as failed even when its code is
            // success.
            if (null == response || null == response.Message || null == response.Message.Message)
            {
                error = String.Format(Res::SDResources.SDDISCONNECT_ISCSI_TARGET_FAILED_WITH_NULL_RESULT);
                ThrowTerminatingError(new ErrorRecord(new ArgumentException(error), error, ErrorCategory.InvalidOperation, this));
                return;
            }

            // Only SDAPI_SUCCESS and SD_WARNING_API_NOT_SUPPORTED pass silently. Any other code
            // builds an error from the server message plus GetSDErrorCodeMessage for that code.
            switch ((SDAPIErrors)response.Message.SDError)
            {
                case SDAPIErrors.SDAPI_SUCCESS:
                    break;

                case SDAPIErrors.SD_WARNING_API_NOT_SUPPORTED:
                    break;

                default:
                    error = String.Format(Res::SDResources.SDDISCONNECT_ISCSI_TARGET_FAILED_WITH_ERROR, response.Message.Message, ((SDAPIErrors)response.Message.SDError).GetSDErrorCodeMessage());
                    ThrowTerminatingError(new ErrorRecord(new ArgumentException(error), error, ErrorCategory.InvalidOperation, this));

                    break;
            }
        }
    }
}

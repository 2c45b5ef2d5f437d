/*
 * Connects the host to an iSCSI target portal and writes the resulting iSCSI session object.
 * ProcessRecord fills an SDConnectiSCSITargetRequest and defaults the portal port. It logs the
 * request through ShowRequest with the CHAP password masked, then sends it through the in-process
 * provider, the SMS web API or the SnapDrive web service, in that order of preference.
 * WriteResponse turns the reply into output: success and an already-connected target both emit the
 * session, while a null reply or any other code raises a terminating error. Anything thrown inside
 * the try, including WriteResponse's errors, is caught and rethrown as a single terminating error.
 */
using SM = SMCoreContracts;
using System;
using System.Management.Automation;
using SnapDrive.Pelnetia.ServiceProviders;

using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Proxy;

namespace SnapDrive.Client.PSModule
{
       /// <summary>
       /// ConfirmImpact Low means the default confirmation preference does not prompt before this
       /// command runs.
       /// </summary>
       [Cmdlet( VerbsLifecycle.Connect, "SdIscsiTarget"
                , SupportsShouldProcess=true, ConfirmImpact=ConfirmImpact.Low
                , SupportsTransactions = false
                )
       ]
       [OutputType( "SMCoreContracts.iSCSIManagement.iSCSISession" )]
        public class ConnectSdIscsiTarget : SdCmdlet
        {
              [Alias( "NodeAddress" )]
              [Parameter(Position = 1, Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,HelpMessage = "The Target Node Address."            )]
              public String TargetNodeAddress { get; set; }

              [Alias("PortalAddress") ]
              [Parameter(Position = 2, Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "The Target Portal Address.")]
              public String TargetPortalAddress { get; set; }

              /// <summary>
              /// Nullable, so an omitted port can be told apart from an explicit one; ProcessRecord
              /// substitutes 3260 when none is given.
              /// </summary>
              [Alias("PortalPortNumber ")]
              [Parameter(Position = 3, Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "The Target Portal Port Number.")]
              public UInt16? TargetPortalPortNumber { get; set; }

              [Parameter(Position = 4, Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "The Initiator Portal Address.")]
              public String InitiatorPortalAddress { get; set; }

              [Alias("UserName ")]
              [Parameter(Position = 5, Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "The CHAP User Name.")]
              public String CHAPUserName {get; set;}

              /// <summary>
              /// The password is a plain String; ShowRequest prints only asterisks for it in debug
              /// output.
              /// </summary>
              [Parameter(Position = 6, Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "The CHAP Password.")]
              [Alias("Password ")]
              public String CHAPPassword { get; set; }



            protected override void ProcessRecord()
            {      
                WriteDebug(String.Format("{0} ProcessRecord begin", MyCmdletNameBracketed));
                WriteVerbose(String.Format(SnapDrive.Resources.SDResources.SD_PROCESSING_INPUT));

                SMCoreContracts.SDConnectiSCSITargetRequest request = new SMCoreContracts.SDConnectiSCSITargetRequest();
                // HostName is copied straight from Host, so the default "localhost" is sent
                // unchanged; the SMS route additionally sets HostEx through SetHostName.
                request.HostName = Host;
                request.NodeAddress = this.TargetNodeAddress;
                request.TargetPortalAddress = this.TargetPortalAddress;
                // An empty or null initiator portal leaves the request's own value untouched
                // instead of assigning an empty string.
                if (!string.IsNullOrEmpty(InitiatorPortalAddress))
                {
                   request.InitiatorPortalAddress = this.InitiatorPortalAddress;
                }

                // 3260 is the standard iSCSI target port. The default is stored back into the
                // parameter property and then copied into the request.
                if (! this.TargetPortalPortNumber.HasValue)
                {
                    this.TargetPortalPortNumber = 3260 ;
                    WriteDebug(String.Format("TargetPortalPortNumber Defaulting to: {0}", TargetPortalPortNumber));
                }
                request.TargetPortalPortNumber = TargetPortalPortNumber;
                
                request.CHAPUserName = this.CHAPUserName;
                request.CHAPPassword = this.CHAPPassword;

                // The request is logged before sending, so its details appear in debug output even
                // when the call fails.
                ShowRequest(request);

                SMCoreContracts.SDConnectiSCSITargetResponse response;
                try
                {
                    response = null;

                    if (IsStandaloneMode())
                    {
                        WriteDebug("Standalone Mode. The SDW API will be invoked.");
                        var sdiSCSIManagementServiceProvider = new SDiSCSIManagementServiceProvider();
                        // A new provider instance is created for each pipeline record.
                        response = sdiSCSIManagementServiceProvider.SDConnectiSCSITarget(request);
                    }
                    else if (!string.IsNullOrEmpty(SMSession))
                    {
                        SetHostName(request); //Update request with new hostname if possible. 
                        WriteDebug("SMS Web API mode. The Web API will be invoked.");
                        SMSWebAPIProxy<SMCoreContracts.SDConnectiSCSITargetRequest, SMCoreContracts.SDConnectiSCSITargetResponse> webAPI = new SMSWebAPIProxy<SMCoreContracts.SDConnectiSCSITargetRequest, SMCoreContracts.SDConnectiSCSITargetResponse>(SMSession);
                        response = webAPI.ConnectIscsiTarget(request);
                    }
                    else 
                    {
                        WriteDebug("Webservice Mode. The Webservice API will be invoked");
                        using (SnapDrive.Proxy.SdChannel<IiSCSIManagementChannel> proxy = SdProxyFactory.GetIscsiManagementProxy(Host))
                        {
                            response = proxy.Proxy.SDConnectiSCSITarget(request);
                        }
                    }
                    
                      // WriteResponse both emits output and raises the terminating errors for bad
                      // replies. Because it runs inside the try, those errors are caught by the
                      // catch below and replaced there.
                      WriteResponse(response);
                } 
                catch (Exception ex)
                {
                    // The resource string becomes the exception message. The error id is the same
                    // text with the caught exception's message appended directly, with no
                    // separator added.
                    string errorDetails = string.Format(SnapDrive.Resources.SDResources.SDCONNECT_ISCSI_TARGET_FAILED_1);

                    errorDetails += ex.Message;

                    ThrowTerminatingError(
                        new ErrorRecord(
                        new ArgumentException(SnapDrive.Resources.SDResources.SDCONNECT_ISCSI_TARGET_FAILED_1),
                        errorDetails,
                        ErrorCategory.InvalidOperation,
                        this));
                }

                // Reached only when no terminating error was raised.
                WriteDebug(String.Format("{0} ProcessRecord end", MyCmdletNameBracketed));            
            }

            /// <summary>
            /// Writes the request to the verbose and debug streams. The empty catch swallows any
            /// failure, so logging problems cannot stop the connection attempt.
            /// </summary>
            private void ShowRequest(SM.SDConnectiSCSITargetRequest request)
            {
                try 
                { 
                    WriteVerbose( SnapDrive.Resources.SDResources.SDCONNECT_ISCSI_TARGET_REQUEST );
            
                    // A null request still gets the verbose line but no field dump.
                    if (request == null)
                    {
                        return;
                    }

                    WriteDebug("Request: ");
                    WriteDebug(string.Format("  ParameterSet:          {0}", ParameterSetName));
                    WriteDebug(string.Format("  HostName:              {0}", request.HostName));
                    WriteDebug(string.Format("  NodeAddress:           {0}", request.NodeAddress));
                    WriteDebug(string.Format("  TargetPortalAddress:   {0}", request.TargetPortalAddress));
                    WriteDebug(string.Format("  TargetPortalPortNumber:{0}", request.TargetPortalPortNumber));
                    WriteDebug(string.Format("  CHAPUserName:          {0}", request.CHAPUserName));
                    // A null or empty password prints as empty; otherwise a fixed eight asterisks
                    // appear, so neither the value nor its length is shown.
                    WriteDebug(string.Format("  CHAPPassword:          {0}", string.IsNullOrEmpty(request.CHAPPassword) ? string.Empty : "********"));
                
                } 
                catch
                {
                    // Do nothing   
                }
            }

            /// <summary>
            /// Maps the service reply to pipeline output or a terminating error, based on the
            /// SDError code inside response.Message.
            /// </summary>
            private void WriteResponse(SM.SDConnectiSCSITargetResponse response)
            {
                string errDetails = string.Empty;
                // The levels are checked in order, so a missing reply, a missing status object or
                // missing message text all produce the same null-result error instead of a
                // NullReferenceException.
                if (response == null || response.Message == null || response.Message.Message == null)
                {
                    errDetails = string.Format(SnapDrive.Resources.SDResources.SDCONNECT_ISCSI_TARGET_FAILED_WITH_NULL_RESULT);

                    ThrowTerminatingError(
                        new ErrorRecord(
                        new ArgumentException(errDetails),
                        errDetails,
                        ErrorCategory.InvalidOperation,
                        this));

                    return;
                }
                // The numeric SDError is cast to the enum; a number with no named member falls to
                // the default branch.
                SMCoreContracts.SDAPIErrors errorCode = (SMCoreContracts.SDAPIErrors)(response.Message.SDError);
                switch (errorCode)
                {
                    case SMCoreContracts.SDAPIErrors.SDAPI_SUCCESS:
                        {
                            WriteObject(response.iSCSISession);
                            break;
                        }
                    // An already-connected target counts as success and emits the returned
                    // session, so repeating the command against a connected target does not fail.
                    case SMCoreContracts.SDAPIErrors.SM_iSCSI_TARGET_ALREADY_CONNECTED:
                        {
                            WriteObject(response.iSCSISession);
                            break;
                        }
                    default:
                        // The message combines the service's own text with the description that
                        // GetSDErrorCodeMessage returns for the code.
                        errDetails = string.Format(
                            Resources.SDResources.SDCONNECT_ISCSI_TARGET_FAILED_WITH_ERROR,
                            response.Message.Message,
                            CommonUtilityExtensions.GetSDErrorCodeMessage(errorCode));
                         ThrowTerminatingError(
                            new ErrorRecord(
	                             new ArgumentException( errDetails ),
	                             errDetails,
	                             ErrorCategory.InvalidOperation,
	                             this));
                        break;
                }
                    
            }
        }
}

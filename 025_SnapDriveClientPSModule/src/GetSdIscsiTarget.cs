/*
 * Fetches the iSCSI targets of one storage system and writes them to the pipeline. ProcessRecord
 * builds a request from StorageSystemName and logs it through ShowRequest. It then sends the
 * request over one of three transports: the in-process provider in standalone mode, the SMS web
 * API when SMSession is non-empty, or a service channel opened against Host and Port.
 * WriteResponse turns the response into output or a terminating error, and any exception along the
 * way also ends the cmdlet with a terminating error.
 */
using System;
using System.Management.Automation;
using System.ServiceModel;

using SMCoreContracts;
using SnapDrive.Pelnetia.ServiceProviders;
using SnapDrive.Proxy;
using SnapDrive.Resources;

namespace SnapDrive.Client.PSModule
{
	[CmdletAttribute (VerbsCommon.Get, "SdIscsiTarget",
					SupportsShouldProcess=true, SupportsTransactions=false, ConfirmImpact = ConfirmImpact.Low)]
	[OutputType(typeof(SMCoreContracts.iSCSIManagement.iSCSITarget))]

	public class GetSdIscsiTarget: SdCmdlet
	{
		/// <summary>
		/// Mandatory, and bound by position or by a StorageSystemName or StorageSystem property on
		/// piped objects, never by a piped value itself.
		/// </summary>
		[Parameter (Position =0, Mandatory=true, ValueFromPipeline = false, ValueFromPipelineByPropertyName=true,
		 			HelpMessage="The name of the storage system." )]
		[Alias(new string[] { "StorageSystem" })]
		public string StorageSystemName { get; set; }

		#region Cmdlet Handlers

		protected override void ProcessRecord ()
		{
			WriteDebug (string.Format ("{0} ProcessRecord begin", MyCmdletNameBracketed));
			WriteVerbose (string.Format (SDResources.SD_PROCESSING_INPUT));

			SDGetiSCSITargetRequest request = new SDGetiSCSITargetRequest ();
			request.StorageSystemName = this.StorageSystemName;

			ShowRequest (request);

			try {
				SDGetiSCSITargetResponse result = null;
				// Standalone mode is tested first, so a set SMSession has no effect there; only
				// the non-standalone branches look at it.
				if (IsStandaloneMode ()) 
				{
					WriteDebug ("Standalone Mode. The SDW API will be invoked.");
					SDiSCSIManagementServiceProvider providerHelper = new SDiSCSIManagementServiceProvider ();
					result = providerHelper.SDGetiSCSITarget (request);
				} else if (!string.IsNullOrEmpty(SMSession))
				{
					// Only the SMS path stamps the host name onto the request before sending it.
					SetHostName(request);
					WriteDebug ("SMS Web API mode. The Web API will be invoked.");
					SMSWebAPIProxy<SDGetiSCSITargetRequest, SDGetiSCSITargetResponse> proxy =
						new SMSWebAPIProxy<SDGetiSCSITargetRequest, SDGetiSCSITargetResponse>(SMSession);
					result = proxy.GetIscsiTarget (request);
				}
				else
				{
					WriteDebug ("Webservice Mode. The Webservice API will be invoked");
					// The using block disposes the channel even when the call throws.
					using (SdChannel<IiSCSIManagementChannel> proxy = SdProxyFactory.GetIscsiManagementProxy (Host, Port))
					{
						result = proxy.Proxy.SDGetiSCSITarget (request);
					}
				}

				// WriteResponse runs inside the try, so anything it throws also reaches the catch
				// below.
				WriteResponse (result);
			} catch (Exception e) 
			{
				// The error ID is the failure resource text followed by the exception message,
				// while the wrapped exception carries the resource text alone.
				string errorMessage = string.Format (SDResources.SDGET_ISCSI_TARGETS_FAILED_1);
				errorMessage += e.Message;
				ThrowTerminatingError (new ErrorRecord (new ArgumentException (SDResources.SDGET_ISCSI_TARGETS_FAILED_1), errorMessage, ErrorCategory.InvalidOperation, this));
			}

			WriteDebug (string.Format ("{0} ProcessRecord end", MyCmdletNameBracketed));
		}
		#endregion
		#region private methods


		/// <summary>
		/// Writes the request object
		/// </summary>
		/// 
		private void ShowRequest (SDGetiSCSITargetRequest request)
		{
			// Any failure while logging is discarded, so diagnostics never stop the request from
			// being sent.
			try {
				WriteVerbose (SDResources.SDGET_ISCSI_TARGETS_REQUEST);
				// A null request still gets the verbose header but no debug detail.
				if (request == null)
					return;

				//detailed messages for debugging
				WriteDebug ("Request: ");
				WriteDebug (string.Format ("  ParameterSet:           {0}", ParameterSetName));
				WriteDebug (string.Format ("  StorageSystemName:      {0}", request.StorageSystemName));
			} catch {
				// show request throws an exception ignore.
			}
		}

		private void WriteResponse (SDGetiSCSITargetResponse response)
		{
			// Error handling ...
				string errorMessage = string.Empty;
			// A missing response, a missing message object or missing message text are all treated
			// alike as a failed call.
			if (response == null || response.Message == null || response.Message.Message == null) {
					errorMessage = string.Format (SDResources.SDGET_ISCSI_TARGETS_FAILED_WITH_NULL_RESULT);
					ThrowTerminatingError (new ErrorRecord (new ArgumentException (errorMessage), errorMessage, ErrorCategory.InvalidOperation, this));
				} 
				else 
				{
					SDAPIErrors result = (SDAPIErrors)response.Message.SDError;
					// Only S_OK and FILER_UP write targets; any other error code terminates the
					// cmdlet with the service's message.
					switch (result) {
					case SDAPIErrors.SDAPI_SUCCESS:
					case SDAPIErrors.FILER_UP:
							// Targets are sorted in place with their default comparison before
							// output; a success with an empty list writes nothing.
							response.iSCSITargets.Sort ();
							foreach (SMCoreContracts.iSCSIManagement.iSCSITarget ihandle   in response.iSCSITargets) 
							{
								WriteObject (ihandle);
							}
						break;
					default:
						// The service's own message text becomes both the exception message and
						// the error ID.
						errorMessage = response.Message.Message;
						ThrowTerminatingError (new ErrorRecord (new ArgumentException (errorMessage), errorMessage, ErrorCategory.InvalidOperation, this));
						break;
				}
			}
		}
		#endregion
	}
}

/*
 * Creates a port set on a storage system from a name and an optional protocol type. The request
 * goes to the in-process port-set provider in standalone mode or otherwise to a port-set
 * management channel at Host and Port; there is no SMS session path. A success code writes the
 * returned port set, a failure code writes a non-terminating error, and an exception ends the
 * cmdlet. The finally block reports bOperationSuccess.
 */
using System;
using System.Management.Automation;

using SnapDrive.Pelnetia.ServiceProviders;
using SnapDrive.Proxy;
using SMCoreContracts;

using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Resources;

namespace SnapDrive.Client.PSModule
{
	[CmdletAttribute("New", "SdPortSet"),
	OutputType(typeof(PortSet))]
	public class NewSdPortSet: SdCmdlet
	{
		[Parameter(Position = 1, Mandatory = true, ValueFromPipelineByPropertyName = true,
			HelpMessage = "Name of the port set to create.")]
		public string PortSetName { get; set; }

		/// <summary>
		/// Optional; when omitted, null goes into the request, and any value outside the three
		/// listed is rejected during binding.
		/// </summary>
		[Parameter(Position = 2, Mandatory = false, ValueFromPipelineByPropertyName = true,
			 HelpMessage = "Protocols accepted for this portset")]
        [ValidateSet(new string[] { "fcp", "iscsi", "mixed" })]
		public string PortSetType { get; set; }

		/// <summary>
		/// Has no position, so it must be named; it is mandatory within the StorageSystem parameter
		/// set.
		/// </summary>
		[Parameter(ParameterSetName = "StorageSystem", Mandatory = true, ValueFromPipelineByPropertyName = true,
		 		HelpMessage = "Restrict the results to the specified Storage system(s).")]
		[Alias(new string[] { "vsserver" })]
		public string StorageSystem { get; set; }

		private bool bOperationSuccess = true;

		protected override void BeginProcessing()
		{
			WriteDebug(string.Format("{0} begin processing", MyCmdletName));
			base.BeginProcessing();
		}
		protected override void ProcessRecord()
		{
			try
			{
				var request = new CreatePortSetRequest();
				request.PortSetName = PortSetName;
				request.PortSetType = PortSetType;
				request.StorageSystem = StorageSystem;

                WriteVerbose(SDResources.PORTSET_CREATEPORTSET);

				CreatePortSetResponse response = null;
				if (IsStandaloneMode())
				{
					WriteDebug("Standalone Mode. The SDW API will be invoked.");
					response = StorageServiceProviderFactory.PortSetManagementProvider.CreatePortSet(request);
				}
				else
				{
					WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    using (SdChannel<SDPortSetManangementChannel> proxy = SdProxyFactory.GetSDPortSetManagementProxy(Host, Port))
					{
						response = proxy.Proxy.CreatePortSet(request);
					}
				}

				// A null response would throw here and be turned into a terminating error by the
				// catch.
				if (response.Result.SDError == (int)SDAPIErrors.SDAPI_SUCCESS)
				{
					if (response.PortSetInfo != null)
					{
						// PortSetInfo is written as one object, not enumerated, and a null value
						// writes nothing.
						WriteObject(response.PortSetInfo);
					}

				}
				else
				{
					bOperationSuccess = false;
					WriteError(new ErrorRecord(new Exception(response.Result.Message), response.Result.SDError.ToString(), ErrorCategory.InvalidResult, this));
				}
				base.ProcessRecord();
			}
			catch (Exception ex)
			{
				bOperationSuccess = false;
                // The exception message is kept, and the failure resource text becomes the error
                // ID.
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SDResources.PORTSET_CREATEPORTSET_FAILED,
					ErrorCategory.InvalidResult, this));
			}
			finally
			{
                WriteVerboseOperationStatusMessage(bOperationSuccess);
			}
		}
		protected override void EndProcessing()
		{
			WriteDebug(string.Format("{0} end processing", MyCmdletName));
			base.EndProcessing();
		}
	}
}

/*
 * Lists port sets for one storage system, optionally narrowed to one name and optionally asking
 * for a count of LUN mappings. The request goes either to the in-process storage provider in
 * standalone mode or to a port-set management channel at Host and Port; there is no SMS session
 * path. A success code writes each returned port set, a failure code writes a non-terminating
 * error, and an exception ends the cmdlet. bOperationSuccess decides the status message written in
 * the finally block.
 */
using System;
using System.Management.Automation;
using SnapDrive.Pelnetia.ServiceProviders;
using SnapDrive.Pelnetia.Core.Storage;
using SMCoreContracts;
using SnapDrive.Resources;
using SnapDrive.Proxy;

namespace SnapDrive.Client.PSModule
{

	[CmdletAttribute(VerbsCommon.Get, "SdPortSet"), OutputType(typeof(PortSet))]
	public class GetSdPortSet: SdCmdlet
	{
		[Parameter(Position = 1, Mandatory = false, ValueFromPipelineByPropertyName = true,
			HelpMessage = "Name of the port set to list.")]
		public string PortSetName { get; set; }

		/// <summary>
		/// Mandatory only within the StorageSystem parameter set; it can also bind from a vsserver
		/// property on piped objects.
		/// </summary>
		[Parameter(Position = 2, ParameterSetName = "StorageSystem", Mandatory = true, ValueFromPipelineByPropertyName = true,
		 		HelpMessage = "Restrict the results to the specified Storage system(s).")]
		[Alias(new string[] { "vsserver" })]
		public string StorageSystem { get; set; }

		[Alias(new string[] { "lunmappings" })]
		[Parameter(Position = 3, ValueFromPipelineByPropertyName = true,
				   HelpMessage = "Indicates if number of LUN mappings need to be determined")]
		public SwitchParameter GetLunMappings { get; set; }

		/// <summary>
		/// Starts true for each cmdlet instance and is only ever set to false, so one failed record
		/// keeps it false for the records after it.
		/// </summary>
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
				//Create the request object from the user provided input
				var request = new ListInfoPortSetRequest();
				request.PortSetName = PortSetName;
				request.StorageSystem = StorageSystem;
				// Without the switch the request keeps its own default for GetLunMappings.
				if (GetLunMappings)
				{
					WriteVerbose("Number of LUN mappings will be determined");
					request.GetLunMappings = true;
				}

				WriteVerbose(SDResources.PORTSET_LISTINFO);

				ListInfoPortSetResponse response = null;
				if (IsStandaloneMode())
				{
					WriteDebug("Standalone Mode. The SDW API will be invoked.");
					response = StorageServiceProviderFactory.PortSetManagementProvider.ListInfoPortSet(request);
				}
				else
				{
					WriteDebug("Webservice Mode. The Webservice API will be invoked");
					using (SdChannel<SDPortSetManangementChannel> proxy = SdProxyFactory.GetSDPortSetManagementProxy(Host, Port))
					{
						response = proxy.Proxy.ListInfoPortSet(request);
					}
				}
				if (response.Result.SDError == (int)SDAPIErrors.SDAPI_SUCCESS)
				{
					// A success with no PortSetInfo writes nothing and still counts as success.
					if (response.PortSetInfo != null)
					{
						foreach (var portSet in response.PortSetInfo)
						{
							WriteObject(portSet);
						}
					}

				}
				else
				{
					bOperationSuccess = false;
					// The numeric error code, as text, serves as the error ID.
					WriteError(new ErrorRecord(new Exception(response.Result.Message), response.Result.SDError.ToString(), ErrorCategory.InvalidResult, this));
				}
				base.ProcessRecord();
			}
			catch (Exception ex)
			{
				bOperationSuccess = false;
				ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SDResources.PORTSET_LISTINFO_FAILED,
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

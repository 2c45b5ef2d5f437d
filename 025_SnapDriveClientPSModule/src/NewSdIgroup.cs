/*
 * Creates an initiator group on a storage system from a name and a protocol, plus an optional OS
 * type, port set and initiator list. Optional values are copied only when supplied. The request
 * then goes to the in-process igroup manager in standalone mode, to the SMS web API when SMSession
 * is set, or to an igroup channel at Host and Port. A success code writes out the created igroup,
 * a failure code writes a non-terminating error, and an exception ends the cmdlet.
 * bOperationSuccess drives the final status message.
 */
using System;
using System.Management.Automation;
using System.Collections.Generic;
using System.Linq;

using SnapDrive.Pelnetia.ServiceProviders;
using SnapDrive.Proxy;
using SMCoreContracts;

using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Resources;

namespace SnapDrive.Client.PSModule
{
	[CmdletAttribute("New", "SdIgroup"),
	OutputType(typeof(IGroup))]
	public class NewSdIgroup : SdCmdlet
	{
		[Parameter(Position = 0, Mandatory = true, ValueFromPipelineByPropertyName = true,
			HelpMessage = "Name of the Igroup to create.")]
		public string Name { get; set; }

		/// <summary>
		/// ValidateSet rejects any value other than fcp, iscsi or mixed during binding, before
		/// ProcessRecord runs.
		/// </summary>
		[Parameter(Position = 1, Mandatory = true, ValueFromPipelineByPropertyName = true,
			 HelpMessage = "Protocols accepted for this Igroup")]
         [ValidateSet(new string[] { "fcp", "iscsi", "mixed" })]
		public string Protocol { get; set; }

		/// <summary>
		/// Also bindable as OsType; values outside the listed OS names are rejected during binding.
		/// </summary>
		[Parameter(Position = 2, Mandatory = false, ValueFromPipelineByPropertyName = true,
			HelpMessage = "OS Type of all the initiators within the Igroup.")]
		[ValidateSet(new String[] { "windows", "hyper_v", "vmware", "solaris", "hpux", "linux", "aix","netware","openvms","xen" })]
        [Alias(new string[] { "OsType" })]        
		public string Type { get; set; }

		[Parameter(Position = 3, Mandatory = false, ValueFromPipelineByPropertyName = true,
			HelpMessage = "Name of the port set to bind to the igroup.")]
		public string PortSet { get; set; }

		/// <summary>
		/// Passed as an array; a comma list on the command line binds as separate elements.
		/// </summary>
		[Parameter(Position = 4, Mandatory = false, ValueFromPipelineByPropertyName = true,
			HelpMessage = "Comma separated list of Initiator(s) to add to Igroup.")]
		public string[] Initiators { get; set; }

        /// <summary>
        /// Has no position, so it must be named; it is mandatory within the StorageSystem parameter
        /// set.
        /// </summary>
        [Parameter(ParameterSetName = "StorageSystem", Mandatory = true, ValueFromPipelineByPropertyName = true,
                   HelpMessage = "Restrict the results to the specified Storage system(s).")]
        [Alias(new string[] { "vserver" })]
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
				var request = new CreateIgroupRequest();
				request.Name = Name;
                request.StorageSystem = StorageSystem;
				request.Protocol = Protocol;

				// Null or empty optional values are skipped so the request keeps its own defaults.
				if (!String.IsNullOrEmpty(Type))
				{
					request.Type = Type;
				}

				if (!String.IsNullOrEmpty(PortSet))
				{
					request.Portset = PortSet;
				}

				// Initiators are appended as given, duplicates included; AddRange needs
				// request.Initiators to already be a list.
				if (Initiators != null && Initiators.Count() > 0)
				{
					request.Initiators.AddRange(Initiators);
				}

				WriteVerbose(SDResources.IGROUP_CREATEIGROUP);

				CreateIgroupResponse response = null;
				if (IsStandaloneMode())
				{
					WriteDebug("Standalone Mode. The SDW API will be invoked.");
					// In standalone mode the igroup manager is chosen by the storage system name.
					response = StorageServiceProviderFactory.GetIgroupManager(request.StorageSystem).CreateIgroup(request);
				}
				else if (!string.IsNullOrEmpty(SMSession))
				{
					SetHostName(request);
					WriteDebug("SMS Web API mode. The Web API will be invoked.");
					SMSWebAPIProxy<CreateIgroupRequest, CreateIgroupResponse> proxy =
						new SMSWebAPIProxy<CreateIgroupRequest, CreateIgroupResponse>(SMSession);
					response = proxy.CreateIGroup(request);
				}
				else
				{
					WriteDebug("Webservice Mode. The Webservice API will be invoked");
					using (SdChannel<SDIgroup_Channel> proxy = SdProxyFactory.GetSDIgroupProxy(Host, Port))
					{
						response = proxy.Proxy.CreateIgroup(request);
					}
				}

				if (response.Result.SDError == (int)SDAPIErrors.SDAPI_SUCCESS)
				{
					// A success without an Igroup writes nothing.
					if (response.Igroup != null)
					{
						WriteObject(response.Igroup);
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
				// The creation resource text doubles as the error ID here, and the exception keeps
				// only the caught message.
				ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SDResources.IGROUP_CREATEIGROUP,
					ErrorCategory.InvalidResult, this));
			}
			finally
			{
				// Runs on every path, reporting false if either the service code or an exception
				// marked a failure.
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

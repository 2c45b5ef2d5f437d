/*
 * Deletes the filesystem at a drive letter or mount point together with its underlying LUN.
 * ProcessRecord wraps Path in a single disconnect entry and builds a confirmation text, which
 * warns about other mount points when IgnoreVolumeMountPoint is set. It stops unless ShouldProcess
 * agrees. The request then goes in process, to the SMS web API, or to a provisioning channel at
 * Host and Port. The response's Message decides the outcome: a success code logs completion,
 * anything else writes a non-terminating error, and an exception ends the cmdlet.
 */
using System;
using System.Management.Automation;
using System.ServiceModel;

using SnapDrive.Pelnetia.ServiceProviders;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Proxy;

using SMCoreContracts;
using SnapDrive.Resources;

namespace SnapDrive.Client.PSModule
{
	/// <summary>
	/// Registered as Remove-SdStorage, so scripts call that name rather than one matching the
	/// class; High impact makes ShouldProcess prompt by default.
	/// </summary>
	[CmdletAttribute("Remove", "SdStorage", SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.High)]
	public class RemoveSdDisk : SdCmdlet
	{
		[Parameter(Position = 0, Mandatory = true, ValueFromPipelineByPropertyName = true,
			HelpMessage = "Drive letter or mount point of the filesystem to be deleted")]
		[Alias(new string[] { "drive", "MountPoint" })]
		public string Path { get; set; }

		[Parameter (Position = 1, Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
					HelpMessage = "Remove the LUN even it contains other volume mount point(s).")]
		[Alias(new string[] {"ForceRemove", "IgnoreVMP"})]
		public SwitchParameter IgnoreVolumeMountPoint { get; set; }

		private bool bOperationSuccess = true;

		#region Cmdlet Handlers

		protected override void BeginProcessing ()
		{
			WriteDebug (string.Format("{0} begin processing", MyCmdletName));
			base.BeginProcessing ();
		}

		protected override void ProcessRecord()
		{
			try
			{
				SDProvisionDeleteStorageResponse deleteFileSystemResponse = null;
				var request = new SDProvisionDeleteStorageRequest();
				// Only one filesystem is deleted per record, so the array always holds exactly one
				// entry.
				var parameters = new StorageDisconnectParams
				{
					FileSystemName = Path
				};
				request.StorageDisconnectParams = new StorageDisconnectParams[] { parameters};
				// The switch converts implicitly to bool for the request.
				request.IgnorePathContainVMPCheck = IgnoreVolumeMountPoint;

				string description = string.Format("The filesystem and underlying LUN associated with {0} will be deleted. " , Path);
				// The warning is both appended to the confirmation text and written as verbose
				// output.
				if (IgnoreVolumeMountPoint)
				{
					var volumeMountWarning = "The volume mount point(s) residing on this LUN will be inaccessible.";
					description = description + Environment.NewLine + volumeMountWarning;
					WriteVerbose(volumeMountWarning);
				}
				ShouldProcessReason shouldProcessReason = ShouldProcessReason.None;
				// Declining or -WhatIf returns here, before any request leaves the client.
				if (!ShouldProcess(description, description + SDResources.REMOVESD_DOYOUWANTT_56, MyCmdletName, out shouldProcessReason))
				{
					WriteDebug("Should process returned false for reason: " + shouldProcessReason);
					return;
				}
				WriteDebug("Proceeding with " + MyCmdletNameBracketed + " after confirmation");
				// These steps are printed before the call and do not report progress.
				WriteVerbose("The following tasks will be performed:");
                WriteVerbose("1. Determine igroups used to map the lun ");
                WriteVerbose("2. Unmap the LUN ");
                WriteVerbose("3. Rescan disks ");
                WriteVerbose("4. Delete the LUN ");
                WriteVerbose("Please wait ..");
                if (IsStandaloneMode())
				{
					WriteDebug("Standalone Mode. The SDW API will be invoked.");
					deleteFileSystemResponse = ServiceProviderFactory.SDProvisioningServiceProvider.SDProvisionDeleteStorage(request);
				}
				else if (!string.IsNullOrEmpty(SMSession))
				{
					SetHostName(request);
					WriteDebug("SMS Web API mode. The Web API will be invoked.");
					SMSWebAPIProxy<SDProvisionDeleteStorageRequest, SDProvisionDeleteStorageResponse> proxy =
						new SMSWebAPIProxy<SDProvisionDeleteStorageRequest, SDProvisionDeleteStorageResponse>(SMSession);
					deleteFileSystemResponse = proxy.DeleteDisk(request);
				}
				else
				{
					WriteDebug("Webservice Mode. The Webservice API will be invoked");
					using (SdChannel<SDProvision_v1_1Channel> proxy = SdProxyFactory.GetSDProvision_v1_1_Proxy(Host, Port))
					{
						deleteFileSystemResponse = proxy.Proxy.SDProvisionDeleteStorage(request);
					}
				}

				// A null Message is treated as an unknown failure.
				if (deleteFileSystemResponse.Message != null)
				{
					if (deleteFileSystemResponse.Message.SDError == (int)SDAPIErrors.SDAPI_SUCCESS)
					{
						WriteVerbose("Filesystem removed successfully");
						WriteVerboseOperationStatusMessage(bOperationSuccess);
					}
					else
					{
						// The service's text, when present, is appended directly to the resource
						// message.
						string errorMessage = SDResources.FAILED_DELETE_DISK;
						if (!string.IsNullOrEmpty(deleteFileSystemResponse.Message.Message))
						{
							errorMessage += deleteFileSystemResponse.Message.Message;
						}
						WriteError(new ErrorRecord(new Exception(errorMessage), "Deletion Error", ErrorCategory.InvalidResult, this));
					}
				}
				else
				{
					bOperationSuccess = false;
					WriteError(new ErrorRecord(new Exception(SDResources.FAILED_DELETE_DISK), "Unknown Error", ErrorCategory.InvalidResult, this));
				}
			    base.ProcessRecord ();
		    }
		    catch (Exception ex) 
		    {
				bOperationSuccess = false;
                // Only the success branch writes the operation status message; the failure paths
                // do not.
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SDResources.FAILED_DELETE_DISK,
                        ErrorCategory.InvalidResult, this));
		    }
		}
		protected override void EndProcessing()
		{
			WriteDebug(string.Format("{0} end processing", MyCmdletName));
			base.EndProcessing();
		}
		#endregion
	}
}

/*
 * Reclaims unused space on a host volume named either by a path or mount point or by its VDS GUID,
 * which are the two parameter sets. An optional UnmapSize arrives as a dynamic parameter and is
 * parsed; it must fit a positive int before it goes into the request. A ShouldProcess confirmation
 * comes next, and it prompts by default because ConfirmImpact is High. The request then goes over
 * one of three transports. A success code writes the whole response object, a failure code writes
 * a non-terminating error, and an exception ends the cmdlet.
 */
using System;
using System.Management.Automation;
using SMCoreContracts;
using SnapDrive.Pelnetia.ServiceProviders;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Pelnetia.Core.Hypervisor;
using SnapDrive.Proxy;
using SnapDrive.Resources;


namespace SnapDrive.Client.PSModule
{
	[CmdletAttribute(VerbsCommon.Invoke, "SdHostVolumeSpaceReclaim",
		SupportsShouldProcess = true,
		ConfirmImpact = ConfirmImpact.High)]

	public class InvokeNaHostVolumeSpaceReclaim : SdCmdlet, IDynamicParameters
	{

		[Alias(new string[] {"GuidPath","MountPoint"})]
		[Parameter(Position = 0, Mandatory = true, ParameterSetName = "ByPath", ValueFromPipeline = true, ValueFromPipelineByPropertyName = true, HelpMessage = "The mount point (i.e. G:\\\\, \\\\?\\Volume{12345678-abcd-1234-abcd-1234567890ab}\\ or a path to any file on the volume to process.")]
		public string Path
		{
			get;
			set;
		}

        /// <summary>
        /// Nullable, so it stays null in the ByPath set; Path likewise stays null in the ByVdsId
        /// set, and both are copied to the request unconditionally.
        /// </summary>
        [Parameter(Position = 0, Mandatory = true, ParameterSetName = "ByVdsId", ValueFromPipeline = true, ValueFromPipelineByPropertyName = true, HelpMessage = "The Guid object which uniquely identifies the volume in VDS")]
		public Guid? VdsId
		{
			get;
			set;
		}

		/// <summary>
		/// Filled by GetDynamicParameters during parameter binding, which ProcessRecord relies on
		/// when it reads UnmapSize.
		/// </summary>
		private UnmapSizeDynamicParameter dynamicParams;
		private bool bOperationSuccess = true;

		#region Cmdlet Handlers

		protected override void BeginProcessing ()
		{
			base.BeginProcessing ();
		}
		
		protected override void ProcessRecord()
		{
          
            SpaceReclamationRequest request = new SpaceReclamationRequest();
			
			request.Path = Path;
			request.VdsId = VdsId;
            int? unmapSize = null;
            // A null or empty UnmapSize leaves unmapSize null, so the request carries no size.
            if(!string.IsNullOrEmpty(this.dynamicParams.UnmapSize))
            {
           
            long start = 0;
            long value = 0;
            // This upper bound equals int.MaxValue, the largest value the int request field can
            // hold.
            long sizeMax = 2147483647;
		
		    value = SnapDrive.HostUtilities.GeneralUtilities.ParseDataSize(this.dynamicParams.UnmapSize, start);
            unmapSize = (int)value;
		
		    // A parsed value above sizeMax terminates here, before unmapSize is ever assigned to
		    // the request.
		    if(value > sizeMax)
		    {
			    ThrowTerminatingError(new ErrorRecord(new ArgumentOutOfRangeException("Please specify an unmap size less than 2147483648 bytes."), "Unmap size too large", ErrorCategory.InvalidArgument,null));
		    }
		
		    // Zero or a negative result, e.g. a size that parses to 0, terminates as too small.
		    if(unmapSize <= 0)
		    {
			    ThrowTerminatingError(new ErrorRecord(new ArgumentOutOfRangeException("Please specify an unmap size greater than 0"), "Unmap size too small", ErrorCategory.InvalidArgument,null));
		    }
            }
            request.UnmapSize = unmapSize;
            string description = string.Empty;
            // The description names whichever identifier the chosen parameter set supplied, for
            // both verbose output and the prompt.
            if (ParameterSetName.Equals("ByVdsId"))
            {
                description += string.Format("Space will be reclaimed on '{0}' ", VdsId) + Environment.NewLine;
            }
            else
            {
                description += string.Format("Space will be reclaimed on '{0}' ", Path) + Environment.NewLine;
            }
			WriteVerbose (description);
            ShouldProcessReason shouldProcessReason = ShouldProcessReason.None;
            // A decline or -WhatIf makes ShouldProcess return false, and the cmdlet returns before
            // any service call.
            if (!ShouldProcess(description, description + SDResources.REMOVESD_DOYOUWANTT_56, MyCmdletName, out shouldProcessReason))
            {
                WriteDebug("Should process returned false for reason: " + shouldProcessReason);
                return;
            }
            WriteDebug("Proceeding with " + MyCmdletNameBracketed + " after confirmation");

			try 
			{
				SpaceReclamationResponse response = null;
			    if (IsStandaloneMode()) 
				{
					WriteDebug("Standalone Mode. The SDW API will be invoked.");
					response = ServiceProviderFactory.ProvisioningServiceProvider.StartSpaceReclaimation(request);
				} 
				else if (!string.IsNullOrEmpty (SMSession)) 
				{
					SetHostName (request);
					WriteDebug ("SMS Web API mode. The Web API will be invoked.");
					SMSWebAPIProxy<SpaceReclamationRequest, SpaceReclamationResponse> proxy = 
						new SMSWebAPIProxy<SpaceReclamationRequest, SpaceReclamationResponse> (SMSession);
					response = proxy.StartSpaceReclaimation (request);
				} 
				else 
				{
					WriteDebug ("Webservice Mode. The Webservice API will be invoked");
					using (SdChannel<SDProvisioningManagementChannel> proxy = SdProxyFactory.GetProvisioningManagementProxy (Host, Port)) 
					{
						response = proxy.Proxy.StartSpaceReclaimation (request);
					}
				}

				// A null response would throw here and end in the catch as a terminating error.
				if (response.Result.SDError != (int)SDAPIErrors.SDAPI_SUCCESS) 
				{
					bOperationSuccess = false;
					WriteError (new ErrorRecord (new Exception(response.Result.Message), response.Result.SDError.ToString (), ErrorCategory.InvalidResult, this));
				}
                else
                {
                    // The full response object is written, not just a part of it.
                    WriteObject(response);
                }
				base.ProcessRecord ();
			} 
			catch (Exception ex) 
			{
				bOperationSuccess = false;
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), "Failed to reclaim space",
						ErrorCategory.InvalidResult, this));
			} finally {
				WriteVerboseOperationStatusMessage (bOperationSuccess);
			}
			
          
        }
		#endregion
		#region IDynamicParameters Members
		/// <summary>
		/// A fresh UnmapSizeDynamicParameter is created on every call, and PowerShell binds
		/// UnmapSize onto the returned instance.
		/// </summary>
		public object GetDynamicParameters()
		{
			this.dynamicParams = new UnmapSizeDynamicParameter();
			return dynamicParams;
		}
		#endregion
		
	}
	/// <summary>
	/// Holds the one optional dynamic parameter, taken as text and parsed later in ProcessRecord.
	/// </summary>
	public class UnmapSizeDynamicParameter
	{
		[Parameter()]
		public string UnmapSize
		{
			get;
			set;
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using SMCoreContracts;
using SMCoreContracts.Vvol;
using SMCoreContracts.Virtualization;
using System.ServiceModel;

using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.ServiceProviders;
using SnapDrive.Proxy;
using SnapDrive.Resources;

namespace SnapDrive.Client.PSModule
{
    /// <summary>
    /// The Get-SDVM cmdlet takes the name of a virtual machine and gets back info about the virtual machine. 
    /// </summary>
    /// 
    [OutputType(new[] { "SMCoreContracts.Virtualization.VirtualMachine" })]
    [Cmdlet(VerbsCommon.Get, "SdVM", SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.Low, SupportsTransactions = false)]
    public class GetSdVM : SdCmdlet
    {
        /// <summary>
        /// [Optional] Specify to not return the storage footprint of the virtual machines.
        /// </summary>
        [Parameter(ParameterSetName = "List", HelpMessage = "Specify to not get the Data ONTAP storage footprint of a share or mount.")]
        [Alias("NoOntap")]
        public SwitchParameter NoStorage { get; set; }

        /// <summary>
        /// [Optional] Specify to return the snapshot vhd object
        /// </summary>
        [Parameter(ParameterSetName = "List", HelpMessage = "Specify to get the SnapShot VHDs.")]
        [Alias("GetSnaps")]
        public SwitchParameter GetHyperVSnapshot { get; set; }

        /// <summary>
        /// [Optional] The name or guid of the virtual machine to get.
        /// </summary>
        [Parameter(Position = 0, Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "The name or guid of the virtual machine to get.")]
        [Alias("VM")]
        public string[] Name { get; set; }

        /// <summary>
        /// [Optional] The name of the Compute server(s) on which virtual machine(s) will be returned.
        /// </summary>
        [Parameter(Position = 1, Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "The name of the Hyper-V server on which virtual machine(s) will be returned.")]
        [Alias("HostName")]
        public string[] ComputerName { get; set; }

        /// <summary>
        /// Get the virtual machine details
        /// </summary>
        protected override void ProcessRecord()
        {
            WriteDebug(string.Format("{0} ProcessRecord begin", MyCmdletNameBracketed));
            WriteVerbose(string.Format(SDResources.GETSDVM_PROCESSING_28));

            // Defaults ask for every VM with disks and storage footprint and no snapshots; the
            // blocks below narrow this from the switches and filters given.
            SDGetVirtualMachinesRequest request = new SDGetVirtualMachinesRequest();
            request.NameOrGUID = this.Name;
            request.ComputerName = this.ComputerName;
            request.GetVMStorageFootPrint = true;
            request.GetVMDisk = true;
            request.GetAllVMs = true;
            request.GetNodeVMs = false;
            request.GetVMController = false;
            request.GetSnapShots = false;

            // A non-empty Name switches from all VMs to the named ones; null or an empty array
            // leaves GetAllVMs true.
            if (null != Name && 0 < Name.Length)
            {
                request.NameOrGUID = new string[Name.Length];
                Name.CopyTo(request.NameOrGUID, 0);
                request.GetAllVMs = false;
            }

            // Only a non-empty ComputerName turns on GetNodeVMs, so the server list is sent as a
            // filter only when it has entries.
            if (null != ComputerName && 0 < ComputerName.Length)
            {
                request.ComputerName = new string[ComputerName.Length];
                ComputerName.CopyTo(request.ComputerName, 0);
                request.GetNodeVMs = true;
            }

            if (NoStorage.IsPresent)
            {
                request.GetVMStorageFootPrint = false;
            }

            if (GetHyperVSnapshot.IsPresent)
            {
                request.GetSnapShots = true;
            }

            // Logging runs before the call so the exact request is visible in debug output even
            // when the call fails.
            ShowRequest(request);

            try
            {
                SDGetVirtualMachinesResponse response = null;
                // Standalone mode calls the local provider in process; otherwise the request goes
                // to the remote service over a proxy channel held by the host.
                if (IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");

                    SDVirtualizationServiceProvider servieProvider = new SDVirtualizationServiceProvider();
                    response = servieProvider.SDGetVirtualMachines(request);
                }
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    // Call proxy
                    using (var channel = SdProxyFactory.GetVirtualizationProxy(Host))
                    {
                        response = channel.Proxy.SDGetVirtualMachines(request);
                    }
                }

                WriteResponse(response);
            }
            catch (Exception exception)
            {
                // The message handed to the error record carries the service exception text, while
                // the wrapped exception holds only the resource string.
                string message = string.Format(SDResources.GETSDVM_GETSDVMFAI_29);
                message += exception.Message;

                var psException = new System.ArgumentException(SDResources.GETSDVM_GETSDVMFAI_29);
                ThrowTerminatingError(new ErrorRecord(psException, message, ErrorCategory.InvalidOperation, this));
            }

            WriteDebug(string.Format("{0} ProcessRecord end", MyCmdletNameBracketed));
        }

        #region Private Methods

        /// <summary>
        /// Prints request information
        /// </summary>
        private void ShowRequest(SDGetVirtualMachinesRequest request)
        {
            // Request logging is diagnostic only, so any failure inside it is swallowed and never
            // stops the cmdlet.
            try
            {
                WriteVerbose(SDResources.GETSDVM_REQUESTING_30);

                if (null == request)
                {
                    return;
                }

                WriteDebug("Request: ");
                WriteDebug(string.Format("  ParameterSet:           {0}", this.ParameterSetName));
                WriteDebug(string.Format("  GetAllVms:              {0}", request.GetAllVMs));
                WriteDebug(string.Format("  GetNodeVms:             {0}", request.GetNodeVMs));
                WriteDebug(string.Format("  GetVMDisk:              {0}", request.GetVMDisk));
                WriteDebug(string.Format("  GetVMController:        {0}", request.GetVMController));
                WriteDebug(string.Format("  GetVMStorageFootPrint:  {0}", request.GetVMStorageFootPrint));
                WriteDebug(string.Format("  GetSnapShots:           {0}", request.GetSnapShots));
                WriteDebug(string.Format("  NameOrGuid:             {0}", GetArrayDescription(request.NameOrGUID)));
                WriteDebug(string.Format("  Computer:               {0}", GetArrayDescription(request.ComputerName)));
            }
            catch { }
        }

        /// <summary>
        /// This Method will work on passed string array and trim downs the array 
        /// into a string describable format and returns it back.     
        /// </summary>      
        ///  <param name="arrayToProcess">string[]: This will be the input string array.</param>
        ///  <returns>(string): Returns a trimmed to 30 character long string representation 
        ///                     of the input string array</returns>
        private string GetArrayDescription(string[] arrayToProcess)
        {
            string trimmedString = string.Empty;
            // In this method, this routine does the job of concatenating all the array entries on pressing ',' as
            //  delimiter with some length validations and formatting desicions in between.
            // If count of entries is more than 0
            try
            {
                // Null or empty input returns an empty string.
                if (arrayToProcess != null && arrayToProcess.Length > 0)
                {
                    // This lamda expression will concat each and every individual string.
                    trimmedString = arrayToProcess.Aggregate((allArray,
                        arrayItem) => { return allArray.Length > 30 ? allArray : allArray + "," + arrayItem; });
                    // If final string is too long, give indicator of more elements here.
                    if (trimmedString.Length > 30)
                    {
                        // The ellipsis marks that the text went past 30 characters, whether or not
                        // items were dropped.
                        trimmedString = trimmedString + "...";
                    }
                }
            }
            catch (Exception)
            {
                // Dont care what happens.
            }
            return trimmedString;
        }

        /// <summary>
        /// Writes the response to the verbose log, and writes the output object to the pipeline
        /// </summary>
        /// <param name="responseGetVm">The response from the request for VM information</param>
        private void WriteResponse(SDGetVirtualMachinesResponse responseGetVm)
        {
            string msg = string.Empty;
            // A missing response, message or message text is treated as a failure before the error
            // code is read.
            if (null == responseGetVm || null == responseGetVm.Message || null == responseGetVm.Message.Message)
            {
                msg = string.Format(SDResources.GETSDVM_FAILEDTOGE_31);
                var psException = new System.ArgumentException(msg);
                // ThrowTerminatingError throws, so the return after it is never reached.
                ThrowTerminatingError(new ErrorRecord(psException, msg, ErrorCategory.InvalidOperation, this));
                return;
            }

            SDAPIErrors apiErrorCode = (SDAPIErrors)responseGetVm.Message.SDError;
            switch (apiErrorCode)
            {
                case (SDAPIErrors)Errors.E_SDAPI_NO_ERROR:
                // No targets to process counts as success; it writes whatever list comes back,
                // which may be empty.
                case (SDAPIErrors)Errors.E_SDAPI_NO_TARGETS_TO_PROCESS:
                    //  Sorting the output based on Virtual Machine name
                    responseGetVm.VirtualMachines.Sort();
                    foreach (VirtualMachine virtualMachine in responseGetVm.VirtualMachines)
                    {
                        WriteObject(virtualMachine);
                    }

                    break;

                default:
                    msg = string.Format(SDResources.GETSDVM_FAILEDTOGE_32, responseGetVm.Message.Message, apiErrorCode.GetSDErrorCodeMessage());
                    var psException = new System.ArgumentException(msg);
                    ThrowTerminatingError(new ErrorRecord(psException, msg, ErrorCategory.InvalidOperation, this));
                    break;
            }
        }

        #endregion Private Methods
    }
}

/*
 * Destroys a named port set on a storage system, optionally forcing the destroy, and writes a
 * fixed success message when the service reports success. ProcessRecord builds a
 * DestroyPortSetRequest. It sends the request to the local port set provider in standalone mode or
 * through a port set management web-service channel otherwise. A non-success result becomes a
 * non-terminating error and any exception a terminating one.
 */
using System;
using System.Management.Automation;
using SMCoreContracts;
using resx = SnapDrive.Resources;
using sdproxy = SnapDrive.Proxy;
using settings = SnapDrive.Pelnetia.Common.Configuration;
using System.Configuration;
using SnapDrive.Pelnetia.Common.Configuration;
using System.Collections.Generic;
using SnapDrive.Pelnetia.Core.Storage;

namespace SnapDrive.Client.PSModule
{
    /// <summary>
    /// The attribute does not set SupportsShouldProcess, so the cmdlet gets no -WhatIf or -Confirm
    /// parameters and the destroy runs without a prompt.
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, SdCmdletNouns.PortSet)]
    [OutputType("SMCoreContracts.PortSet")]
    public class RemoveSdPortSet : SdCmdlet
    {

        #region Private variables
        /// <summary>
        /// Turned false by a failed result or an exception and left false for later pipeline
        /// records; WriteVerboseOperationStatusMessage reads it in the finally block.
        /// </summary>
        private Boolean bOperationSuccess = true;
        #endregion 

        #region parameters
        /// <summary>
        /// Name of the Port set 
        /// </summary>
        [Parameter(Position = 1, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the port set to create.")]
        public string PortSetName { get; set; }

        /// <summary>
        /// Forcefully destroy the port set.
        /// </summary>
        [Parameter(Position = 2, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the port set to create.")]
        public SwitchParameter ForceDestroy { get; set; }

        /// <summary>
        /// Virtual storage server
        /// </summary>
        [Parameter(ParameterSetName = "StorageSystem", Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Restrict the results to the specified Storage system(s).")]
        [Alias("vsserver")]
        public string StorageSystem { get; set; }
        #endregion
        #region methods
        /// <summary>
        /// BeginProcessing Method
        /// This method writes a debug message before performing the Remove-SdPortSet 
        /// Command
        /// </summary>
        protected override void BeginProcessing()
        {
            #region Setup log
            this.WriteDebug(string.Format("{0} begin processing", MyCmdletName));
            #endregion

            base.BeginProcessing();
        }

        /// <summary>
        /// ProcessRecord Method
        /// This method performs the main Command processing tasks.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                #region parameters
                DestroyPortSetRequest request = new DestroyPortSetRequest();
                request.PortSetName = PortSetName;
                request.StorageSystem = StorageSystem;

                // The force flag is set only when the switch is present; without it the request
                // keeps whatever default DestroyPortSetRequest sets.
                if(ForceDestroy == true)
                    request.ForceDestroy = true;

                #endregion
                this.WriteVerbose(resx.SDResources.PORTSET_REMOVINGPORTSET);

                DestroyPortSetResponse response = null;

                // In web-service mode the proxy is created for Host, and the using block disposes
                // the channel once DestroyPortSet returns.
                if (IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    response = StorageServiceProviderFactory.PortSetManagementProvider.DestroyPortSet(request);
                }
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    using (sdproxy.SdChannel<sdproxy.SDPortSetManangementChannel> channel = sdproxy.SdProxyFactory.GetSDPortSetManagementProxy(Host))
                    {
                        response = channel.Proxy.DestroyPortSet(request);
                    }
                }
                

                // Success writes the PORTSET_REMOVINGPORTSET_SUCCESS resource string rather than a
                // PortSet object. A failure reports the service's message, with the numeric
                // SDError as the error identifier.
                if (response.Result.SDError == (int)SDError.Success)
                {
                    this.WriteObject(resx.SDResources.PORTSET_REMOVINGPORTSET_SUCCESS);
                }
                else
                {
                    bOperationSuccess = false;
                     WriteError(new ErrorRecord(new Exception(response.Result.Message), response.Result.SDError.ToString(), ErrorCategory.InvalidOperation, this));
                }

                base.ProcessRecord();
            }
            catch (Exception eException)
            {
                // Any exception keeps only its message and is reported under the
                // PORTSET_REMOVINGPORTSET_FAILED identifier.
                bOperationSuccess = false;
                 ThrowTerminatingError(new ErrorRecord(new Exception(eException.Message), resx.SDResources.PORTSET_REMOVINGPORTSET_FAILED, ErrorCategory.InvalidOperation, this));      
            }
            finally
            {
                WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }

        /// <summary>
        /// Only writes a closing debug line before the base call.
        /// </summary>
        protected override void EndProcessing()
        {
            #region EndProcessing
            this.WriteDebug(string.Format("{0} end processing", MyCmdletName));
            #endregion

            base.EndProcessing();
        }
    }
        #endregion
}

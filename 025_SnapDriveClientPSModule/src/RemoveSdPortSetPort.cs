/*
 * Removes one port from a named port set on a storage system and writes the port set information
 * returned by the service. ProcessRecord builds a RemovePortFromPortSetRequest from the three
 * mandatory parameters. It sends the request to the local port set provider in standalone mode or
 * through a port set management web-service channel otherwise. A non-success result is reported as
 * a non-terminating error and any exception as a terminating one.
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
    /// Without SupportsShouldProcess on this attribute, the cmdlet offers no -WhatIf or -Confirm
    /// and removes the port without asking.
    /// </summary>
    [Cmdlet(VerbsCommon.Remove,SdCmdletNouns.PortSetPort)]    
    [OutputType("SMCoreContracts.PortSet")]
    public class RemoveSdPortSetPort : SdCmdlet
    {

        #region Private variables
        /// <summary>
        /// Set false by a failed result or an exception and never reset, so the status written in
        /// the finally block stays failed for any later pipeline records.
        /// </summary>
        private Boolean bOperationSuccess = true;
        #endregion 

        #region parameters
		/// <summary>
        /// Name of the port set
        /// </summary>
        [Parameter(Position = 1, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the port set to add new port.")]
        public string PortSetName { get; set; }

        /// <summary>
        /// Name of the port which is to be removed from the portset
        /// </summary>
        [Parameter( Position = 2, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "This is the name of the port that is to be removed from the portset.")]
        public string Port { get; set; }       

        /// <summary>
        /// Virtual Storage Server
        /// </summary>
        [Parameter(Position = 3, ParameterSetName = "StorageSystem", Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Restrict the results to the specified Storage system(s).")]
        [Alias("vsserver")]
        public string StorageSystem { get; set; }

        #endregion
        #region methods
        /// <summary>
        /// BeginProcessing Method
        /// This method writes a debug message before performing the Remove-SdPortSetPort 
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
                // All three values are copied as given; beyond mandatory parameter binding, the
                // cmdlet runs no checks of its own on them.
                RemovePortFromPortSetRequest request = new RemovePortFromPortSetRequest();
                request.PortSetName = PortSetName;
                request.Port = Port;
                request.StorageSystem = StorageSystem;
                #endregion
                this.WriteVerbose(resx.SDResources.PORTSET_REMOVINGPORT);

                RemovePortFromPortSetResponse response = null;
                // The web-service channel is opened against Host, and the using block disposes it
                // after RemovePortSetPort returns.
                if (IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    response = StorageServiceProviderFactory.PortSetManagementProvider.RemovePortSetPort(request);
                }
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    using (sdproxy.SdChannel<sdproxy.SDPortSetManangementChannel> channel = sdproxy.SdProxyFactory.GetSDPortSetManagementProxy(Host))
                    {
                        response = channel.Proxy.RemovePortSetPort(request);
                    }
                }

                // On success, response.PortSetInfo is written as returned, unlike RemoveSdPortSet,
                // which writes a message string. On failure, the service message becomes the
                // exception text and the numeric SDError the error identifier.
                if (response.Result.SDError == (int)SDError.Success)
                {

                    this.WriteObject(response.PortSetInfo);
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
                // Any exception keeps only its message and is reported with the
                // PORTSET_REMOVINGPORT_FAILED identifier.
                bOperationSuccess = false;
                ThrowTerminatingError(new ErrorRecord(new Exception(eException.Message), resx.SDResources.PORTSET_REMOVINGPORT_FAILED, ErrorCategory.InvalidOperation, this));    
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

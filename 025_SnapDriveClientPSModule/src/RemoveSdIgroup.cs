/*
 * Removes one igroup on a given storage system after a high-impact confirmation through
 * ShouldProcess, and writes the igroup returned by the service, if any. ProcessRecord fills a
 * RemoveIgroupRequest from Name and StorageSystem and shows a caution message. Once confirmed, it
 * sends the request along one of three routes: the local igroup manager in standalone mode, the
 * SMS web API when SMSession is set, or the web-service igroup channel otherwise. A non-success
 * result becomes a non-terminating error, while any exception becomes a terminating error.
 */
namespace SnapDrive.Client.PSModule
{
    #region using directives
        using System;
        using System.ServiceModel;
        using System.Collections.Generic;
        using System.Management.Automation;
        using SMCoreContracts;
        using resx = SnapDrive.Resources;
        using sdproxy = SnapDrive.Proxy;
        using settings = SnapDrive.Pelnetia.Common.Configuration ;
        using System.Configuration;
        using SnapDrive.Pelnetia.Common.Configuration;
        using SnapDrive.Pelnetia.Core.Storage;  
    #endregion   

    /// <summary>
    /// This class will implement the Remove-SdIgroup cmdlet.
    /// The cmdlet removes the igroup.
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, SdCmdletNouns.Igroup, SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.High)]
    [OutputType("SMCoreContracts.IGroup")]
    public class RemoveSdIgroup : SdCmdlet
    {
        #region Parameters Definitions        

        /// <summary>
        /// Igroup Name parameter for this cmdlet
        /// </summary>
        [Parameter(Position = 0, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the Igroup to remove.")]
        [Alias("igroup")]
        public string Name { set; get; }


        /// <summary>
        /// Storage system parameter for this cmdlet
        /// </summary>
        [Parameter(ParameterSetName = "StorageSystem", Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Restrict the results to the specified Storage system(s).")]
        [Alias("vserver")]
        public string StorageSystem { set; get; }

        #endregion

        #region private variables

        /// <summary>
        /// Starts true and becomes false on a failed result or an exception. It is not reset
        /// between records, so it carries a failure forward for the rest of the invocation.
        /// </summary>
        private Boolean bOperationSuccess = true;

        #endregion 

        #region Overrides
                
        /// <summary>
        /// BeginProcessing Method
        /// This method writes a debug message before performing the Remove-SdIgroup 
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

                RemoveIgroupRequest request = new RemoveIgroupRequest();
                request.IgroupName = Name;
                request.StorageSystem = StorageSystem;
                
                this.WriteVerbose(resx.SDResources.IGROUP_REMOVEIGROUP);

                String strRemoveIgroupTarget = String.Empty;

                // The caution text is first written as verbose output and then reused as the
                // ShouldProcess target and prompt prefix. Because ConfirmImpact is High, the
                // prompt appears under the default confirmation preference.
                strRemoveIgroupTarget = string.Format("Igroup '{0}' will be removed. \nCAUTION: Igroup will be lost. Existing LUN maps will be lost. Best practice is to unmap all associated LUNs first.", Name);

                this.WriteVerbose(strRemoveIgroupTarget);

                ShouldProcessReason shouldProcessReason;

                // A -WhatIf run or a declined prompt returns here before any service call; the
                // finally block still writes the status message.
                if (!this.ShouldProcess(
                    strRemoveIgroupTarget,
                    strRemoveIgroupTarget + resx.SDResources.REMOVESD_DOYOUWANTT_56,
                    MyCmdletName,
                    out shouldProcessReason))
                {
                    this.WriteDebug(string.Format("Should process returned false for reason: {0}", shouldProcessReason));

                    return;
                }

                this.WriteDebug(string.Format("Proceeding with {0} after confirmation", MyCmdletNameBracketed));           

                RemoveIgroupResponse response = null;


                // The standalone branch picks the igroup manager for request.StorageSystem. The
                // SMS branch is tried only outside standalone mode with a non-empty SMSession, and
                // it calls SetHostName on the request before handing it to the web API proxy.
                if (IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    response = StorageServiceProviderFactory.GetIgroupManager(request.StorageSystem).RemoveIgroup(request);
                }
               else if (!string.IsNullOrEmpty(SMSession)) // SMS mode
                {
                    SetHostName(request);
                    WriteDebug("SMS Web API mode. The Web API will be invoked.");
                    SMSWebAPIProxy<RemoveIgroupRequest, RemoveIgroupResponse> smsWebApiProxy = new SMSWebAPIProxy<RemoveIgroupRequest, RemoveIgroupResponse>(this.SMSession);
                    response = smsWebApiProxy.DeleteIGroup(request);
                }
                else
                {
                {
                    this.WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    // The using block disposes the channel to this.Host right after RemoveIgroup
                    // returns.
                    using (sdproxy.SdChannel<sdproxy.SDIgroup_Channel> channel = sdproxy.SdProxyFactory.GetSDIgroupProxy(this.Host))
                    {
                         response = channel.Proxy.RemoveIgroup(request);
                    }
                }
                }
                
                // On success the igroup is written only when the response carries one, so a
                // successful removal may produce no output. On failure, the result message becomes
                // the exception text and the numeric SDError becomes the error identifier.
                if (response.Result.SDError == (int)SDError.Success)
                {
                    if (response.Igroup != null)
                    {
                        this.WriteObject(response.Igroup);
                    }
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
                // Every exception, including one raised while reading the response, is rewrapped
                // keeping only its message, with IGROUP_REMOVEIGROUP as the error identifier.
                bOperationSuccess = false;
                ThrowTerminatingError(new ErrorRecord(new Exception(eException.Message), SnapDrive.Resources.SDResources.IGROUP_REMOVEIGROUP, ErrorCategory.InvalidOperation, this));                
            }
            finally
            {
                WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }

        /// <summary>
        /// EndProcessing
        /// Writes a debug message at the end of processing
        /// </summary>
        protected override void EndProcessing()
        {
            #region EndProcessing
            this.WriteDebug(string.Format("{0} end processing", MyCmdletName));
            #endregion

            base.EndProcessing();
        }
        #endregion
    }
}

/*
 * Renames one igroup on a storage system and writes the igroup returned by the service, if any.
 * ProcessRecord fills a RenameIgroupRequest with the current name, the new name and the storage
 * system. It sends the request through the local igroup manager in standalone mode, the SMS web
 * API when SMSession is set, or the web-service igroup channel otherwise. A non-success result
 * becomes a non-terminating error and any exception a terminating one, with a shared flag feeding
 * the final verbose status message.
 */
namespace SnapDrive.Client.PSModule
{
    #region using directives
        using System;
        using SnapDrive.Pelnetia.Common.Configuration;
        using System.Management.Automation;
        using SMCoreContracts;
        using resx = SnapDrive.Resources;
        using sdproxy = SnapDrive.Proxy;
        using SnapDrive.Pelnetia.Core.Storage;
    #endregion

    /// <summary>
    /// This class will implement the Rename-SdIgroup cmdlet.
    /// </summary>
    [Cmdlet(VerbsCommon.Rename, SdCmdletNouns.Igroup)]
    [OutputType("SMCoreContracts.IGroup")]
    public class RenameSdIgroup : SdCmdlet
    {
        #region Private variables

        /// <summary>
        /// Becomes false on a failed result or an exception and is never reset, so later records in
        /// the same pipeline run also report failure.
        /// </summary>
        private Boolean bOperationSuccess = true;

        #endregion 
        #region Parameters Definitions

        /// <summary>
        /// Igroup name parameter for this cmdlet
        /// </summary>
        [Parameter(Position = 0, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the Igroup to rename.")]
        public string Name { get; set; }

        /// <summary>
        /// NewIgroup name parameter for this cmdlet
        /// </summary>
        [Parameter(Position = 1, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "new name for the Igroup")]
        public string NewName { get; set; }

        /// <summary>
        /// StorageSystem parameter for this cmdlet
        /// </summary>
        [Parameter(ParameterSetName = "StorageSystem", Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Restrict the results to the specified Storage system(s).")]
        [Alias("vserver")]
        public string StorageSystem { get; set; }

        #endregion Parameters Definitions
        
        #region Overrides

        /// <summary>
        /// BeginProcessing Method
        /// This method writes a debug message before renaming the igroup 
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
                // The cmdlet attribute has no SupportsShouldProcess, so the rename runs with no
                // confirmation prompt or -WhatIf support, and the request is sent as soon as it is
                // built.
                RenameIgroupRequest request = new RenameIgroupRequest();
                request.IgroupName = Name;
                request.StorageSystem = StorageSystem;
                request.NewIgroupName = NewName;
               
                this.WriteVerbose(resx.SDResources.IGROUP_RENAMEIGROUP);

                RenameIgroupResponse response = null;

                // In standalone mode the igroup manager is chosen by request.StorageSystem. The
                // SMS route is taken only outside standalone mode with a non-empty SMSession, and
                // SetHostName fills in the request before the SMS proxy sends it.
                if (IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    response = StorageServiceProviderFactory.GetIgroupManager(request.StorageSystem).RenameIgroup(request);
                }
               else if (!string.IsNullOrEmpty(SMSession)) // SMS mode
                {
                    SetHostName(request);
                    WriteDebug("SMS Web API mode. The Web API will be invoked.");
                    SMSWebAPIProxy<RenameIgroupRequest, RenameIgroupResponse> smsWebApiProxy = new SMSWebAPIProxy<RenameIgroupRequest, RenameIgroupResponse>(this.SMSession);
                    response = smsWebApiProxy.RenameIGroup(request);
                }
                else
                {
                {
                    this.WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    // The using block disposes the channel to this.Host right after RenameIgroup
                    // returns.
                    using (sdproxy.SdChannel<sdproxy.SDIgroup_Channel> channel = sdproxy.SdProxyFactory.GetSDIgroupProxy(this.Host))
                    {
                        response = channel.Proxy.RenameIgroup(request);
                    }                    
                }
                }
                // A successful rename writes the igroup only when one is returned. A failure turns
                // the service message into the exception text and the numeric SDError into the
                // error identifier.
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
                // Every exception is rewrapped with only its message, under the
                // IGROUP_RENAMEIGROUP identifier.
                bOperationSuccess = false;
                ThrowTerminatingError(new ErrorRecord(new Exception(eException.Message), SnapDrive.Resources.SDResources.IGROUP_RENAMEIGROUP, ErrorCategory.InvalidOperation, this));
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

/*
 * Queries igroups and writes each returned igroup to the pipeline. ProcessRecord copies the
 * optional filters (names, initiators, and a LUN path) and the mandatory storage system into a
 * GetIgroupRequest. It then sends the request in-process through an igroup manager chosen by
 * storage system, through the SMS web API, or through a service channel. A non-success result
 * writes a non-terminating error, and an exception becomes a terminating one. The
 * bOperationSuccess field carries the outcome to the verbose status message written in the finally
 * block.
 */
namespace SnapDrive.Client.PSModule
{
    #region Using directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Management.Automation;
    using System.Net.Http;

    using SMCoreContracts;
    using SnapDrive.Client.Constants;
    using SnapDrive.Pelnetia.Common.Configuration;
    using SnapDrive.Proxy;
    using SnapDrive.Pelnetia.Core.Storage;
    using Res = SnapDrive.Resources;

    #endregion

    #region GetSdIgroup Class

    /// <summary>
    /// Igroup object to get Igroup information using powershell
    /// </summary>
    [CmdletAttribute(Constants.Cmdlet.Get, Constants.CmdletNoun.SdIgroup)]
    [OutputType(new string[] { "SMCoreContracts.IGroup" })]
    public class GetSdIgroup : SdCmdlet
    {
        // Name and Initiators are optional filters. They are copied into the request only when
        // they are non-null and non-empty.
        [Parameter(Position = 0, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = ParameterHelpMessage.IgroupCSVsNames)]
        public string[] Name { get; set; }

        [Parameter(Position = 1, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = ParameterHelpMessage.IgroupCSVInitAddrs)]
        public string[] Initiators { get; set; }

        [Parameter(Position = 2, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = ParameterHelpMessage.LunPath)]
        [Alias(Constants.ParameterAlias.LunName, Constants.ParameterAlias.Lun)]
        public string LunPath { get; set; }

        // StorageSystem is mandatory in this parameter set and can also be bound through the alias
        // "vserver". In standalone mode it selects the igroup manager.
        [Alias("vserver")]
        [Parameter(
           ParameterSetName = PowerShellCmdletHelper.StorageSystemParameterSet,
           Mandatory = true, ValueFromPipelineByPropertyName = true,
             HelpMessage = ParameterHelpMessage.IgroupStorageSystemName)]
        public String StorageSystem { get; set; }

        // This flag starts true and is set false by any failure. It is never reset, so one failed
        // record makes later records report failure too.
        private bool bOperationSuccess = true;

        protected override void BeginProcessing()
        {
            this.WriteDebug(string.Format(Constants.Message.CmdletBeginProcessing, this.MyCmdletName));
            base.BeginProcessing();
        }

        protected override void ProcessRecord()
        {
            try
            {
                GetIgroupRequest request = new GetIgroupRequest();

                // Names are appended with AddRange to the request's own IgroupNames list rather
                // than assigned, so an empty input leaves that list as it was created.
                if (this.Name != null && this.Name.Count() > 0)
                {
                    request.IgroupNames.AddRange(this.Name);
                }

                if (this.Initiators != null && this.Initiators.Count() > 0)
                {
                    request.Initiators.AddRange(this.Initiators);
                }

                // An empty LunPath string still passes this null check and is sent as is.
                if (this.LunPath != null)
                {
                    request.Lun = LunPath;
                }

                request.StorageSystem = StorageSystem;

                WriteVerbose(Res::SDResources.IGROUP_GETIGROUP);

                GetIgroupResponse response = null;

                if (IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    // The standalone path resolves a manager for this storage system before the
                    // query runs.
                    response = StorageServiceProviderFactory.GetIgroupManager(request.StorageSystem).GetIgroup(request);
                }
                else if (!string.IsNullOrEmpty(SMSession))
                {
                    // In SMS mode, SetHostName(request) is called before the web proxy sends the
                    // request.
                    SetHostName(request);
                    WriteDebug("SMS Web API mode. The Web API will be invoked.");
                    SMSWebAPIProxy<GetIgroupRequest, GetIgroupResponse> webProxy =
                        new SMSWebAPIProxy<GetIgroupRequest, GetIgroupResponse>(SMSession);
                    response = webProxy.GetIGroup(request);
                }
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    using (SdChannel<SDIgroup_Channel> igroupProxy = SdProxyFactory.GetSDIgroupProxy(this.Host, Port))
                    {
                        response = igroupProxy.Proxy.GetIgroup(request);
                    }
                }
                // Only SDAPI_SUCCESS counts as success here. Unlike the initiator cmdlets,
                // SD_WARNING_API_NOT_SUPPORTED ends up in the error branch.
                if (response.Result.SDError == (int)SDAPIErrors.SDAPI_SUCCESS)
                {
                    // A success reply with null Igroups writes nothing and raises no error.
                    if (null != response.Igroups)
                    {
                        // Writes each igroup in the collection as its own pipeline object.
                        WriteObject(response.Igroups, true);
                    }
                }
                else
                {
                    bOperationSuccess = false;
                    // The error id is the numeric SDError code as text, and the record is
                    // non-terminating, so later records still run.
                    WriteError(new ErrorRecord(new Exception(response.Result.Message), response.Result.SDError.ToString(), ErrorCategory.OpenError, this));
                }

                base.ProcessRecord();
            }
            catch (Exception e)
            {
                bOperationSuccess = false;
                // Any exception, including one from reading Result on the reply, becomes a
                // terminating error that keeps only its message text.
                ThrowTerminatingError(new ErrorRecord( new Exception(e.Message), Res::SDResources.IGROUP_GETIGROUP, ErrorCategory.OpenError, this));
            }
            finally
            {
                // This runs on every path through the try block, so the status message appears
                // even after a terminating error is thrown.
                WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }

        protected override void EndProcessing()
        {
            this.WriteDebug(string.Format(Constants.Message.CmdletEndProcessing, this.MyCmdletName));
            base.EndProcessing();
        }
    }
    #endregion
}

/*
 * Adds a single port to a named port set on a storage system and writes the resulting port set
 * information to the pipeline. ProcessRecord builds an AddPortSetRequest from the bound parameters
 * and sends it either to the in-process port set provider, when IsStandaloneMode is true, or to
 * the SnapDrive web service on Host; this command has no SMS web API route. A non-success SDError
 * yields a non-terminating error and an exception yields a terminating one. In both cases
 * bOperationSuccess is cleared, which drives the final verbose status message.
 */
using System;
using System.Management.Automation;

using SnapDrive.Pelnetia.Common.Infrastructure;
using SM = SMCoreContracts;
using SD_LUN = SnapDrive.Proxy.SDLun_Channel;
using SnapDrive.Proxy;
using SnapDrive.Pelnetia.Core.Storage;

namespace SnapDrive.Client.PSModule
{
       [CmdletAttribute( VerbsCommon.Add, "SdPortSetPort" )]
       [OutputType("SMCoreContracts.PortSet")]
       public class AddSdPortSetPort: SdCmdlet
       {
            private Boolean bOperationSuccess = true;

            #region Parameters 
            /// <summary>
            /// Positions start at 1. With no position-0 parameter, the first positional argument
            /// still binds here, because binding follows the order of positions.
            /// </summary>
            [ParameterAttribute( Position = 1, Mandatory = true,ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the port set to add new port.")]
            public String PortSetName { get; set; }
            
            [ParameterAttribute( Position = 2, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "This is the name of the port that is to be added to the portset.")]
            public String Port  { get; set; }

            /// <summary>
            /// StorageSystem is the only parameter placed in the "StorageSystem" parameter set; the
            /// other parameters belong to all sets.
            /// </summary>
            [Alias("vsserver")]
            [ParameterAttribute(ParameterSetName = "StorageSystem", Position = 3, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Restrict the results to the specified Storage system(s).")]
            public String StorageSystem { get; set; } 
          #endregion

            #region Cmdlet overrides 
            protected override void BeginProcessing()
            {
               WriteDebug(String.Format("{0} begin processing", MyCmdletName));
               base.BeginProcessing();
            }
            protected override void ProcessRecord()
            {
            try
            {
                SM.AddPortSetRequest request = new SM.AddPortSetRequest();
                request.PortSetName = this.PortSetName;
                request.Port = this.Port;
                request.StorageSystem = this.StorageSystem;                

                WriteVerbose(SnapDrive.Resources.SDResources.PORTSET_ADDPORTSET);
                SM.AddPortSetResponse response = null;
                if (IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    // The standalone provider is a shared factory property, whereas the igroup
                    // command asks the factory for a manager per storage system; here the storage
                    // system travels only inside the request.
                    response = StorageServiceProviderFactory.PortSetManagementProvider.AddPortSet(request);
                }
                else 
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    using (SnapDrive.Proxy.SdChannel<SDPortSetManangementChannel> proxy = SdProxyFactory.GetSDPortSetManagementProxy(Host))
                    {
                        response = proxy.Proxy.AddPortSet(request);
                    }
                }

                // Any SDError other than SDAPI_SUCCESS is reported as an error; a success with
                // null PortSetInfo writes nothing.
                if (response.Result.SDError == (int)SMCoreContracts.SDAPIErrors.SDAPI_SUCCESS)
                {
                    if (response.PortSetInfo != null)
                    {
                        WriteObject(response.PortSetInfo);
                    }
                }
                else
                {
                    bOperationSuccess = false;
                    WriteError(new ErrorRecord(new System.Exception(response.Result.Message)
                                                    , "" + response.Result.SDError
                                                    , ErrorCategory.WriteError
                                                    , this));
                }

                base.ProcessRecord();
            }
            catch (Exception e)
            {
                bOperationSuccess = false;
                // The failure resource string is the error id here. The finally block still runs
                // after this, so the failure status message is written.
                ThrowTerminatingError(new ErrorRecord(new System.Exception(e.Message)
                                                , Resources.SDResources.PORTSET_ADDPORTSET_FAILED
                                                , ErrorCategory.WriteError
                                                , this));
            }
            finally
            {
                WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }

    protected override void EndProcessing()
    {
        WriteDebug(String.Format("{0} end processing", MyCmdletName));
        base.EndProcessing();
    }
    #endregion 
}
}

/*
 * Adds one or more initiators to a named igroup on a storage system and writes the updated igroup
 * to the pipeline. ProcessRecord copies the bound parameters into an AddInitiatorToIgroupRequest
 * and sends it down one of three routes, tried in order. The first is the in-process storage
 * provider when IsStandaloneMode is true. The second is the SMS web API when SMSession yields a
 * session. Otherwise the request goes to the SnapDrive web service on Host. A non-success SDError
 * becomes a non-terminating error and any exception becomes a terminating one; both clear
 * bOperationSuccess, so the finally block reports failure in the verbose stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

using SnapDrive.Pelnetia.Common.Infrastructure;
using SM = SMCoreContracts;
using SD_LUN = SnapDrive.Proxy.SDLun_Channel;
using SnapDrive.Proxy;
using SnapDrive.Pelnetia.Core.Storage;

namespace SnapDrive.Client.PSModule
{
       [CmdletAttribute( VerbsCommon.Add, "SdIgroupInitiator" )]
       [OutputType("SMCoreContracts.IGroup")]
       public class AddSdIgroupInitiator: SdCmdlet
       {
            /// <summary>
            /// Starts true and is cleared on every failure path; the finally block in ProcessRecord
            /// reads it to choose the success or failure verbose message. Nothing sets it back to
            /// true, so after one pipeline record fails, later records in the same invocation also
            /// report failure.
            /// </summary>
            private Boolean bOperationSuccess = true;

            #region Parameters 
            [ParameterAttribute( Position = 0, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Igroup name.")]
            public String Name { get; set; }
            
            [ParameterAttribute( Position = 1, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Comma separated list of Initiator(s) to add to Igroup.")]
            public String[] Initiators { get; set; }

             [Alias("vserver")]
             [ParameterAttribute(Position = 2, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Fetch from the specified Storage system(s).")]
             public String StorageSystem { get; set; } 
            
            [ParameterAttribute( Position =3, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Set to validate the initiator(s).")]
            public SwitchParameter Validate { get; set; } 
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
                SM.AddInitiatorToIgroupRequest request = new SM.AddInitiatorToIgroupRequest();
                request.Name = this.Name;
                request.Initiators = new List<string>();
                // AddRange copies the bound array into a new list, so the request holds its own
                // collection rather than the parameter array.
                request.Initiators.AddRange(this.Initiators);
                request.StorageSystem = this.StorageSystem;                
                // The switch becomes a plain boolean: when -Validate is absent the request asks
                // for no validation.
                request.ValidateInitiators = Validate.IsPresent;                

                WriteVerbose(SnapDrive.Resources.SDResources.IGROUP_ADDINITIATOR);
                SM.AddInitiatorToIgroupResponse response = null;

                if (IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    response = StorageServiceProviderFactory.GetIgroupManager(request.StorageSystem).AddInitiatorToIgroup(request);
                }
                else if (!String.IsNullOrEmpty(SMSession))
                {
                    // SetHostName fills HostEx, turning an empty or localhost Host into this
                    // machine's name; only this branch sets HostEx.
                    SetHostName(request); //Update request with new hostname if possible. 
                    WriteDebug("SMS Web API mode. The Web API will be invoked.");
                    SMSWebAPIProxy<SM.AddInitiatorToIgroupRequest, SM.AddInitiatorToIgroupResponse> webAPI = new SMSWebAPIProxy<SM.AddInitiatorToIgroupRequest, SM.AddInitiatorToIgroupResponse>(SMSession);
                    response = webAPI.AddInitiatorToIGroup(request);
                }
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    // The using block disposes the channel as soon as the single call returns,
                    // including when the call throws.
                    using (SnapDrive.Proxy.SdChannel<SDIgroup_Channel> proxy = SdProxyFactory.GetSDIgroupProxy(Host))
                    {
                        response = proxy.Proxy.AddInitiatorToIgroup(request);
                    }
                }

                // Only SDAPI_SUCCESS counts as success; every other code goes to the error branch.
                if (response.Result.SDError == (int)SMCoreContracts.SDAPIErrors.SDAPI_SUCCESS)
                {
                    // A successful response without an igroup writes nothing to the pipeline, yet
                    // still reports success.
                    if (response.Igroup != null)
                    {
                        WriteObject(response.Igroup);
                    }
                }
                else
                {
                    bOperationSuccess = false;
                    // WriteError lets the cmdlet continue, so later pipeline records are still
                    // processed. The numeric SDError becomes the error id as a string, e.g. code 5
                    // gives id "5".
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
                // A terminating error stops the whole pipeline. Only the caught exception's
                // message is kept, and the resource string serves as the error id. The finally
                // block still runs and writes the failure status.
                ThrowTerminatingError(new ErrorRecord(new System.Exception(e.Message)
                                                , Resources.SDResources.IGROUP_ADDINITIATOR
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

using SnapDrive.Pelnetia.Core.Hypervisor;
using SMCoreContracts;
using System;
using System.Management.Automation;
using SnapDrive.Proxy;

namespace SnapDrive.Client.PSModule
{
    /// <summary>
    /// Gets the list of VM datastores. Each output object is of type 'Datastore'.
    /// Will get all the datastores if parameter Shared is not specified.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "SdDataStores", SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.Low)]
    [OutputType(typeof(SMCoreContracts.Datastore))]
    public class GetSdDataStores : SdCmdlet
    {
        /// <summary>
        /// Gets or sets a parameter to indicate that only shared Datastores should be returned by the SDK
        /// </summary>
        [Parameter(Position = 0, Mandatory = false, HelpMessage = "Get Data Stores which are shared on the ESX cluster")]
        public SwitchParameter Shared { get; set; }

        bool bOperationSuccess = true;   // by default, operation is successful

        protected override void BeginProcessing()
        {
            WriteDebug(string.Format("{0} begin processing", this.MyCmdletName));
            base.BeginProcessing();
        }

        protected override void ProcessRecord()
        {
            GetDatastoreResponse response = null;
            try
            {
                var request = new GetDatastoreRequest();

                // should all datastores be returned, or only shared Datastores
                request.SharedDatastoreOnly = Shared; 

                // This cmdlet has no SMS session branch: anything other than standalone mode goes
                // to the web service.
                if (IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    response = HypervisorServiceProviderFactory.GetVMwareMgmtSvcProvider().GetDatastores(request);
                }

                //web service

                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    // 808 is the port passed to the proxy factory; the proxy is disposed once the
                    // call returns.
                    using (var dispose = SdProxyFactory.GetVMWareManagementProxy(this.Host,Port))
                    {
                        response = dispose.Proxy.GetDatastores(request);
                    }
                }

                // print detailed error
                if (response.Result.SDError != 0)
                {
                    bOperationSuccess = false;
                    WriteError(new ErrorRecord(new Exception(response.Result.Message), response.Result.SDError.ToString(), ErrorCategory.InvalidOperation, this));
                    // Returns early after a non-terminating error, so base.ProcessRecord is
                    // skipped; the finally block still reports the failure.
                    return;
                }

                //iterate through the response and print each item
                foreach (SMCoreContracts.Datastore ds in response.Datastores)
                {
                    WriteObject(ds);
                }

                base.ProcessRecord();
            }

            catch (Exception e)
            {
                bOperationSuccess = false;
                ThrowTerminatingError(new ErrorRecord(new Exception(e.Message), "Failed to enumerate data stores",
                                                        ErrorCategory.InvalidOperation, this));
            }
            finally
            {
              WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }

        protected override void EndProcessing()
        {
            WriteDebug(string.Format("{0} end processing", this.MyCmdletName));
            base.EndProcessing();
        }
    }
}

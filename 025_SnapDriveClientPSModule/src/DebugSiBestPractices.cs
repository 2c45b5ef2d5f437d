/*
 * Implements the Debug-SdHost cmdlet, which requests best-practice rule results, optionally
 * narrowed by a rule category, and writes each result to the pipeline. ProcessRecord hands off to
 * ProcessRecordExec, which calls InvokeOperation and turns a false return or any exception into a
 * terminating error. InvokeOperation builds the request from RuleCategory. Depending on
 * IsStandaloneMode, it sends the request either to the in-process debug service provider or over a
 * proxy channel to Host and Port, then passes each returned result to WriteGetResponse.
 */
using System;
using System.Management.Automation;
using SnapDrive.Resources;
using SMCoreContracts;
using SnapDrive.Proxy;
using System.ComponentModel;
using SnapDrive.Pelnetia.ServiceProviders;

namespace SnapDrive.Client.PSModule
{
    /// <summary>
    /// This Cmdlet is responsible for executing best practices.
    /// </summary>
    [OutputType(new string[] { "SMCoreContracts.SDDebugSystem" })]
    [Cmdlet(VerbsDiagnostic.Debug, "SdHost", SupportsShouldProcess = false, ConfirmImpact = ConfirmImpact.None, DefaultParameterSetName = "ByNameSet")]
    public class DebugSiBestPractices : SdCmdlet
    {
        /// <summary>
        /// Rule category parameter
        /// </summary>
        /// 
        [Parameter(ParameterSetName = "Category",
               Position = 0, 
               Mandatory = false, 
               ValueFromPipelineByPropertyName = true)]
       
        public Category? RuleCategory
        {
            // Nullable, so leaving the parameter out sends a null category in the request.
            get;
            set;
        }


        #region PSCmdlet overrides

        /// <summary>
        /// Cmdlet process method
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                WriteDebug(String.Format("{0} ProcessRecord begin", MyCmdletName));
                ProcessRecordExec();
                base.ProcessRecord();
            }
            finally
            {
                // Runs in finally so the end marker is written even when ProcessRecordExec throws
                // a terminating error.
                WriteDebug(String.Format("{0} ProcessRecord end", MyCmdletName));
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Cmdlet process method
        /// </summary>
        private bool ProcessRecordExec()
        {
            string strErrMsg = string.Empty;
            string strOperation = string.Empty;

            try
            {
                WriteDebug(String.Format("Proceeding with {0} after input validation", MyCmdletNameBracketed));

                // Invoke the Cmdlet by using Service Provider.

                if (InvokeOperation() == false)
                {
                    // The two resource strings are joined into one format string, and the cmdlet
                    // name fills its {0} placeholder.
                    strOperation = SDResources.GETSDSTO_THE0OPERAT_20 + SDResources.GETSDSTO_THELOGSWIN_21;
                    strErrMsg = String.Format(strOperation, MyCmdletName);
                    ThrowTerminatingError(new ErrorRecord(new Exception(strErrMsg), strErrMsg, ErrorCategory.OpenError, this));
                    return false;
                }

                WriteDebug("Invoke successful.");

                // Done with the Cmdlet operation
                return true;
            }
            catch (Exception err)
            {
                strOperation = SDResources.GETSDSTO_ANERROROCC_22 + SDResources.GETSDSTO_REPORTSLOG_23;
                // Here the format receives two arguments: the cmdlet name and the full exception
                // text, including the stack trace, from err.ToString().
                strErrMsg = String.Format(strOperation, MyCmdletName, err.ToString());
                WriteDebug(strErrMsg);
                // Both terminating errors in this method use ErrorCategory.OpenError, including
                // failures raised by the service call.
                ThrowTerminatingError(new ErrorRecord(new Exception(strErrMsg), strErrMsg, ErrorCategory.OpenError, this));
                return false;
            }
        }

         /// <summary>
        /// Invokes the operation on corresponding service provider as per the operation mode.
        /// </summary>
        /// <returns>True on success, throws exception in case of error.</returns>
        private bool InvokeOperation()
        {
            string strErrMsg = string.Empty;
            string strOperation = string.Empty;
            SdBestPracticeRequest request = new SdBestPracticeRequest();
            request.RuleCategory = RuleCategory;
            // Invoke Host command on basis of operation mode either local or service.
            SdBestPracticeResponse response = new SdBestPracticeResponse();
            // Standalone mode calls the provider in-process; otherwise the same request goes over
            // the channel, and both paths yield the same response type.
            if (IsStandaloneMode())
            {
                WriteDebug("Standalone Mode. The SDW API will be invoked.");

                var debugServiceProvider = ServiceProviderFactory.DebugServiceProvider;
                response = debugServiceProvider.DebugBestPractice(request);
            }
            else
            {
                WriteDebug("Webservice Mode. The Webservice API will be invoked");
                // The using block disposes the channel once the single call returns, so no
                // connection outlives this invocation.
                using (SdChannel<SDDebugSystemChannel> BPProxy = SdProxyFactory.GetSDDebugSystemProxy(Host, Port))
                {
                    response = BPProxy.Proxy.DebugBestPractice(request);
                }
            }

            // Results are written in list order, one pipeline object per entry.
            foreach (var result in response.BestPracticeResultList)
            {
                WriteGetResponse(result);
            }
            return true;
        }

         /// <summary>
        /// Get Response Method
        /// </summary>
        private void WriteGetResponse(BestPracticeResult bestPracticeResult)
        {
            // Handle null value.
            if (bestPracticeResult == null)
            {
                // A null entry produces a warning but is still passed to WriteObject below.
                WriteWarning(SDResources.GETSDSTO_UNEXPECTED_27);
            }
            // Returns an object
            WriteObject(bestPracticeResult);
        }

        #endregion
    }
}

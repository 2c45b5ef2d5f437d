/*
 * Implements Set-SmESXInfo, which asks the server to discover and update ESX information for one
 * host. SetESXInfo puts the host name and the session Token into an
 * SmDiscoverAndUpdateEsxInfoRequest and sends it through ProxyFactory.HostProxyManager. It writes
 * a confirmation string when the error code is 0. A non-empty server message, or any exception,
 * ends the cmdlet with a terminating error.
 */
using System;

using System.Text;
using System.Management.Automation;
using SmPSSnapin;
using Contracts = SMCoreContracts;
using SMCoreContracts;
using SnapManager.SMSProxy;
namespace SnapManager.PSModule
{
    using SnapMgrContracts;

    using SnapMgrCoreResource;

    using Contracts = SMCoreContracts; 

    using SnapMgrContracts.Contracts;

    [Cmdlet(VerbsCommon.Set, "SmESXInfo", SupportsShouldProcess = true)]
    public class PSSetESXInfo : PSCmdLetBase
    {                
        #region parameters

        /// <summary>
        /// The only input; it is copied as given into the request's HostEx.HostName.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Host Name")]
        public string HostName { get; set; }
        #endregion

        #region ProcessRecord

        /// <summary>
        /// No ShouldProcess check is made despite SupportsShouldProcess, so -WhatIf does not stop
        /// the update.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                string cmdletname = MyInvocation.MyCommand.Name;
                WriteDebug(string.Format("Starting process", cmdletname));
                LogUtility.WriteLog(string.Format("Starting process", cmdletname));
                SetESXInfo();
                WriteDebug(string.Format("Process ended successfully", cmdletname));
                LogUtility.WriteLog(string.Format("Process ended successfully", cmdletname));

            }
            catch (Exception ex)
            {
                SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Error, "SetESXInfo failed reason = " + ex.Message);
                ErrorRecord err = new ErrorRecord(new Exception(ex.Message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this);
                ThrowTerminatingError(err);
            }
        }

        private void SetESXInfo()
        {
            LogUtility.WriteLog("SetESXInfo Enter");
            SnapMgrContracts.Contracts.SmDiscoverAndUpdateEsxInfoRequest request = new SnapMgrContracts.Contracts.SmDiscoverAndUpdateEsxInfoRequest();            
            request.UserOperationContext.User.Token = Token;
            request.HostEx.HostName = HostName;
            SnapMgrContracts.Contracts.SmDiscoverAndUpdateEsxInfoResponse response = ProxyFactory.HostProxyManager.DiscoverAndUpdateEsxInfo(request);
            // A non-empty message is treated as failure regardless of the error code, and is
            // checked first.
            if (response != null && !string.IsNullOrEmpty(response.Result._message))
            {
                ErrorRecord err = new ErrorRecord(new Exception(response.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this);
                ThrowTerminatingError(err);
            }

            // The confirmation text is written only for error code 0. A null response gives
            // neither output nor error.
            if (response != null && response.Result._errorCode == 0)
            {
                WriteObject("ESX information updated successfully");
            }
            LogUtility.WriteLog("SetESXInfo Exit");
        }

        #endregion

    }
}

/*
 * Implements Remove-SmStorageConnection, which asks the storage proxy to drop the connection for
 * one storage system, given by name or IP in SVM. ProcessRecord wraps RemoveStoragConnection so
 * any failure is logged and turned into a terminating error. RemoveStoragConnection sends a
 * request holding the shared session token and a single storage id, then writes a success message
 * when the call returns error code 0.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using SMCoreContracts;
using SDLogUtility = SnapMgrContracts.LogUtility;

namespace SnapManager.PSModule
{
    [Cmdlet(VerbsCommon.Remove, "SmStorageConnection",
     SupportsShouldProcess = true)]
    public class PSremoveStorageconnection : PSCmdLetBase
    {
        /// <summary>
        /// SVM property
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false,
          ValueFromPipelineByPropertyName = true, HelpMessage = "Name/IP.")]
        public string SVM
        {
            get;
            set;
        }

        protected override void ProcessRecord()
        {
            try
            {
                string cmdLetName = this.MyInvocation.MyCommand.Name;

                WriteDebug(string.Format("Starting process", cmdLetName));
                SDLogUtility.WriteLog(string.Format("Starting process", cmdLetName));
                RemoveStoragConnection();

                WriteDebug(string.Format("Process ended successfully", cmdLetName));
                SDLogUtility.WriteLog(string.Format("Process ended successfully", cmdLetName));

            }
            catch (Exception ex)
            {

                // Any exception, including the terminating error raised inside
                // RemoveStoragConnection, is logged and raised again with only its message and the
                // OPERATION_FAILED id.
                SDLogUtility.WriteLog("RemoveStoragConnection failed reason = " + ex.Message);

                ThrowTerminatingError(
                    new ErrorRecord(new Exception(ex.Message),
                    SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED),
                    ErrorCategory.OpenError, this));
            }

        }
        private void RemoveStoragConnection()
        {
            SDLogUtility.WriteLog("RemoveStoragConnection Enter");

            SmRemoveStorageConnectionRequest request = new SmRemoveStorageConnectionRequest();
            request.UserOperationContext.User.Token = PSCmdLetBase.Token;
            SDStorageSystemId storageDevice = new SDStorageSystemId();

            // The SVM value goes into Name exactly as given, whether it is a name or an IP
            // address.
            storageDevice.Name = SVM;
            request.StorageConnections.Add(storageDevice);
            SmRemoveStorageConnectionResponse response = SnapManager.SMSProxy.ProxyFactory.StorageProxy.RemoveStorageConnection(request);

            // A non-empty result message stops the cmdlet with that message. A null response
            // passes both checks, so nothing is written and no error is raised.
            if (response != null && !string.IsNullOrEmpty(response.Result._message))
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message),
                    SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED),
                    ErrorCategory.OpenError, this));

            }

            if (response != null && response.Result._errorCode == 0)
            {
                WriteObject("Remove Storage connection successfull");
            }
            SDLogUtility.WriteLog("RemoveStoragConnection Exit");

        }
    }

}

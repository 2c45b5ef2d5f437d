/*
 * Lists storage connections from the server via the storage proxy, optionally narrowed to one
 * storage system given by name or IP. ProcessRecord wraps the helper with debug and log messages.
 * The helper builds a request carrying the session token and, when SVM is given, a single
 * storage-system id. It sends the request and turns a non-empty result message into a terminating
 * error. On success, each returned connection is written to the pipeline with its passphrase
 * blanked.
 */
using System;
using System.Management.Automation;
using System.Text;
using SmPSSnapin;
using SnapMgrContracts;
using SMCoreContracts;
using SnapMgrCoreResource;

namespace SnapManager.PSModule
{    
    [Cmdlet(VerbsCommon.Get, "SmStorageConnection",
     SupportsShouldProcess = true)]
    public class PSGetStorageconnection : PSCmdLetBase
    {

        #region parameters

        /// <summary>
        /// <para type="description">Name or Ip address of StorageSystem (Optional)</para>
        /// </summary> 
        [Parameter(
            Mandatory = false,
            ValueFromPipeline = false,
            ValueFromPipelineByPropertyName = true,            
            HelpMessage = "Name/IP.")]

        public String SVM { get; set; }


        #endregion

        #region public member functions

        #endregion

        #region protected member functions

        /// <summary>
        /// This is the central process record function.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                String commandName = MyInvocation.MyCommand.Name;

                //Debug & Verbose information
                WriteDebug(String.Format("Starting process", commandName));
                LogUtility.WriteLog(String.Format("Starting process", commandName));
                
                GetStoragConnection();

                //Debug & Verbose information
                WriteDebug(String.Format("Process ended successfully", commandName));
                LogUtility.WriteLog(String.Format("Process ended successfully", commandName));
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog("GetStoragConnection failed reason = " + ex.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.InvalidOperation, this));
            }
        }

        private void GetStoragConnection()
        {
            LogUtility.WriteLog("GetStoragConnection Enter");

            SmGetStorageConnectionRequest request = new SmGetStorageConnectionRequest();
            request.UserOperationContext.User.Token = PSCmdLetBase.Token;

            // A null or empty SVM adds no storage-system id, so the request carries no filter.
            if (string.IsNullOrEmpty(SVM) == false)
            {
                SDStorageSystemId storageSystemId = new SDStorageSystemId();
                // The value goes into Name whether the user supplied a host name or an IP address.
                storageSystemId.Name = SVM;
                request.StorageConnection.Add(storageSystemId);
            }

            SmGetStorageConnectionResponse response = SMSProxy.ProxyFactory.StorageProxy.GetStorageConnection(request);

            // A non-empty message counts as failure and is checked before the success code.
            if (response != null && !string.IsNullOrEmpty(response.Result._message))
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.InvalidOperation, this));
            }
            // Output needs a success code and a non-empty context list; otherwise nothing is
            // written and no error is raised.
            if (response != null && response.Result._errorCode == (int)SmResultEnum.Succeeded && response.StorageContext != null && response.StorageContext.Count > 0)
            {
                foreach (SmStorageContext context in response.StorageContext)
                {
                    // The passphrase is cleared on each connection before it is written, so
                    // pipeline output does not carry it.
                    context.StorageConnection.Passphrase = string.Empty;
                    WriteObject(context.StorageConnection);
                }    
            }

            // Reached only when no terminating error was raised above.
            LogUtility.WriteLog("GetStoragConnection Exit");
        }

        #endregion
    }
}

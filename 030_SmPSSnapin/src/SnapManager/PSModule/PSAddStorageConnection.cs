/*
 * Implements Add-SmStorageConnection, which registers a storage system with the server.
 * AddStoragConnection copies the name, port, protocol, credentials, timeout and optional preferred
 * IP into a synchronous add request. It sends the request through ProxyFactory.StorageProxy and
 * writes the created connection on success. The port comes from the public field port, and
 * choosing HTTPS replaces it with HttpPort. A non-empty server message, or any exception, ends the
 * cmdlet with a terminating error.
 */
using System;

using System.Text;
using System.Management.Automation;
using SmPSSnapin;
using Contracts = SMCoreContracts;
using SMCoreContracts;
using SnapManager.SMSProxy;
using SnapManager.Rbac;
namespace SnapManager.PSModule
{
    using SnapMgrContracts;

    using SnapMgrCoreResource;

    using Contracts = SMCoreContracts;
    [Cmdlet(VerbsCommon.Add, "SmStorageConnection", SupportsShouldProcess = true)]
    public class PSAddStorageconnection : PSCmdLetBase
    {
        /// <summary>
        /// Backing store for the Port parameter; it stays at 80 when Port is not given.
        /// </summary>
        public ushort? port = 80;
        /// <summary>
        /// Not a cmdlet parameter. With Protocol Https this value, 443 by default, replaces
        /// whatever Port holds.
        /// </summary>
        public ushort? HttpPort = 443;

        #region parameters

        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name/IP.")]
        public string SVM { get; set; }

        /// <summary>
        /// Passing an explicit null here leaves the request port null instead of 80.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Port.")]
        public ushort? Port
        {
            get { return port; }
            set { port = value; }
        }

        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Protocol.")]
        public ConnectProtocol? Protocol { get; set; }

        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Timeout value.")]
        public int? Timeout { get; set; }

        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Credential Information.")]
        [Credential()]
        public PSCredential Credential { get; set; }

        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Preferred IP address.")]
        public string PreferredIP { get; set; }

        #endregion

        #region ProcessRecord

        protected override void ProcessRecord()
        {
            try
            {
                string cmdletname = MyInvocation.MyCommand.Name;
                WriteDebug(string.Format("Starting process", cmdletname));
                LogUtility.WriteLog(string.Format("Starting process", cmdletname));
                AddStoragConnection();
                WriteDebug(string.Format("Process ended successfully", cmdletname));
                LogUtility.WriteLog(string.Format("Process ended successfully", cmdletname));

            }
            catch (Exception ex)
            {
                SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Error, "AddStoragConnection failed reason = " + ex.Message);
                ErrorRecord err = new ErrorRecord(new Exception(ex.Message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this);
                ThrowTerminatingError(err);
            }
        }

        private void AddStoragConnection()
        {
            LogUtility.WriteLog("AddStoragConnection Enter");
            Contracts.SmAddStorageConnectionRequest request = new Contracts.SmAddStorageConnectionRequest();
            request.UserOperationContext.User.Token = Token;
            request.StorageConnection.Name = SVM;
            // For example, -Protocol Https -Port 8443 first sets 8443 and is then overwritten with
            // 443 on the next line.
            request.StorageConnection.Port = Port == null ? null : (int?)Port;
            if (Protocol == ConnectProtocol.Https)
                request.StorageConnection.Port = (int?)HttpPort;
            request.StorageConnection.TransportType = Protocol;
            request.StorageConnection.UserName = Credential.UserName;
            // The password leaves its SecureString here and travels as a plain string in the
            // request.
            request.StorageConnection.Passphrase = SmEncryption.SecureStringToString(Credential.Password);
            request.Mode = SmOperationMode.Sync;
            // An omitted Timeout is sent as 0.
            request.StorageConnection.Timeout = Timeout.HasValue ? Timeout.Value : 0;

            // A null or empty PreferredIP leaves the request's preferred address untouched.
            if (!string.IsNullOrEmpty(PreferredIP))
            {
                request.StorageConnection.PreferredIpAddress = PreferredIP;
            }

            Contracts.SmAddStorageConnectionResponse response = ProxyFactory.StorageProxy.AddStorageConnection(request);
            // A non-empty result message is treated as failure and raised as a terminating error
            // before the success check below.
            if (response != null && !string.IsNullOrEmpty(response.Result._message))
            {
                ErrorRecord err = new ErrorRecord(new Exception(response.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this);
                ThrowTerminatingError(err);
            }

            // The connection is written only for error code 0. A null response gives no output and
            // no error.
            if (response != null && response.Result._errorCode == 0)
            {
                WriteObject(response.StorageConnection);
            }
            LogUtility.WriteLog("AddStoragConnection Exit");
        }

        #endregion

    }
}

/*
 * Registers a storage connection with the storage service by sending an add-connection request in
 * force mode. The request is built from the SVM name, port, protocol, credential, timeout and
 * optional preferred IP. ProcessRecord wraps SetStoragConnection with start and end debug and log
 * messages and turns exceptions into a terminating error. The port actually sent is Port, unless
 * the protocol is Https, in which case it is the HttpPort field.
 */
using SMCoreContracts;
using SnapManager.SMSProxy;
using SnapMgrContracts;
using SnapMgrCoreResource;
using System;
using System.Management.Automation;
using System.Text;

namespace SnapManager.PSModule
{
    [Cmdlet(VerbsCommon.Set, "SmStorageConnection", SupportsShouldProcess = true)]
    public class PSSetStorageconnection : PSCmdLetBase
    {
        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Name/IP.")]
        public string SVM
        {
            get;
            set;
        }

        /// <summary>
        ///  HTTP Port
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Port.")]
        public ushort? Port
        {
            get
            {
                return (this.port);
            }
            set
            {
                this.port = value;
            }
        }
        /// <summary>
        /// Starts at 80, so when -Port is not given the request still carries 80.
        /// </summary>
        public ushort? port = 80;

        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Protocol.")]
        public Nullable<ConnectProtocol> Protocol
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Timeout value.")]
        public Nullable<int> Timeout
        {
            get;
            set;
        }

        /// <summary>
        ///  HTTPS Port
        /// </summary>
        public ushort? HttpPort = 443;

        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Credential Information.")]
        [Credential()]
        public PSCredential Credential
        {
            get;
            set;
        }

        //Preffered IP address
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Preferred IP address.")]
        public string PreferredIP
        {
            get;
            set;
        }

        protected override void ProcessRecord()
        {
            try
            {
                string strCommandName = this.MyInvocation.MyCommand.Name;
                this.WriteDebug(string.Format(MessageConstants.PROCESS_STARTED, strCommandName));
                LogUtility.WriteLog(string.Format(MessageConstants.PROCESS_STARTED, strCommandName));

                SetStoragConnection();

                this.WriteDebug(string.Format(MessageConstants.PROCESS_ENDED, strCommandName));
                LogUtility.WriteLog(string.Format(MessageConstants.PROCESS_ENDED, strCommandName));
            }
            catch (Exception exc)
            {
                SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Error, "SetStoragConnection failed reason = " + exc.Message);
                this.ThrowTerminatingError(new ErrorRecord(new Exception(exc.Message),
                    SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED),
                    ErrorCategory.OpenError, this));
            }
        }

        private void SetStoragConnection()
        {
            LogUtility.WriteLog("SetStoragConnection Enter");

            SmAddStorageConnectionRequest request = new SmAddStorageConnectionRequest();
            request.UserOperationContext.User.Token = Token;

            // The SVM value, a name or an IP per its help text, is sent as the connection name.
            request.StorageConnection.Name = SVM;

            // The nullable ushort is widened to int?, and null stays null.
            request.StorageConnection.Port = Port == null ?  (int?)null : (int)Port;

            // When Protocol is Https, Port is overwritten with HttpPort, so a caller's -Port is
            // not used. For example, -Port 8443 -Protocol Https still sends 443, because HttpPort
            // is a plain field with no parameter attribute.
            if (Protocol == ConnectProtocol.Https && Protocol != null)
            {
                request.StorageConnection.Port = HttpPort == null ? (int?)null : (int)HttpPort;
            }

            request.StorageConnection.TransportType = Protocol;

            request.StorageConnection.UserName = Credential.UserName;
            // The SecureString password is passed through Rbac.SmEncryption.SecureStringToString,
            // and the resulting string is placed on the request.
            request.StorageConnection.Passphrase = Rbac.SmEncryption.SecureStringToString(Credential.Password);
            // Force mode is set on every request this cmdlet sends.
            request.Mode = SmOperationMode.force;

            // An omitted Timeout is sent as 0, not null. For example, no -Timeout gives 0, and
            // -Timeout 30 gives 30.
            request.StorageConnection.Timeout = (int?)(Timeout == null ? 0 : (int)Timeout);

            if (!string.IsNullOrEmpty(this.PreferredIP))
            {
                request.StorageConnection.PreferredIpAddress = this.PreferredIP;
            }

            SmAddStorageConnectionResponse response = ProxyFactory.StorageProxy.AddStorageConnection(request);

            // A non-empty message is treated as failure. The connection object is written only
            // when the error code is also 0, so a null response gives no output.
            if (response != null && !string.IsNullOrEmpty(response.Result._message))
            {
                this.ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message),
                    SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED),
                    ErrorCategory.OpenError, this));
            }

            if (response != null && response.Result._errorCode == 0)
            {
                this.WriteObject(response.StorageConnection);
            }

            LogUtility.WriteLog("SetStoragConnection Exit");
        }
    }
}

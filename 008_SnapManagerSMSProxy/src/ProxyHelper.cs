/*
 * Builds a WCF Binding in code for a given WCFBinding value. GetBinding chooses a binding class
 * per case, sets timeouts, message size limits, reader quotas and security on it, and returns it
 * as the base Binding type. The HTTP cases use 20-minute timeouts and limits raised to
 * int.MaxValue, while the TCP and named-pipe cases share a 10-minute timeout and 64 KB message
 * limits. A WCFBinding value with no matching case yields null.
 */
using System;
using System.Text;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using SnapMgrContracts;

namespace SnapManager.SMSProxy
{
    public class ProxyHelper
    {
        /// <summary>
        /// Creates a new binding object on every call, so a caller can adjust the returned binding
        /// without affecting bindings handed to others.
        /// </summary>
        public static Binding GetBinding(WCFBinding bindingType)
        {
            // Stays null when bindingType matches no case, and that null is what the caller
            // receives.
            Binding binding = null;
            // TimeSpan(0, 10, 0) is ten minutes. Only the TCP and named-pipe cases use it; the
            // HTTP cases set 20 minutes directly.
            TimeSpan ts = new TimeSpan(0, 10, 0);

            switch (bindingType)
            {
                // webHttpBinding falls through to the WSHttpBinding setup, so requesting it yields
                // a WSHttpBinding.
                case WCFBinding.webHttpBinding:
                case WCFBinding.wsHttpBinding:

                    #region WSHttpBinding Configuration
                    WSHttpBinding wsHttpBinding = new WSHttpBinding();
                    wsHttpBinding.Name = "wsHttpBinding";
                    // TimeSpan(hours, minutes, seconds): (0, 20, 0) gives 20 minutes each for
                    // close, open, receive and send.
                    wsHttpBinding.CloseTimeout = new TimeSpan(0, 20, 0);
                    wsHttpBinding.OpenTimeout = new TimeSpan(0, 20, 0);
                    wsHttpBinding.ReceiveTimeout = new TimeSpan(0, 20, 0);
                    wsHttpBinding.SendTimeout = new TimeSpan(0, 20, 0);
                    wsHttpBinding.AllowCookies = false;
                    wsHttpBinding.BypassProxyOnLocal = false;
                    wsHttpBinding.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;
                    // 524288 bytes is 512 KB of pooled buffers, separate from the message size
                    // limit on the next line.
                    wsHttpBinding.MaxBufferPoolSize = 524288;
                    // 2147483647 equals int.MaxValue, the largest value this property accepts, so
                    // message size is effectively uncapped.
                    wsHttpBinding.MaxReceivedMessageSize = 2147483647;
                    wsHttpBinding.MessageEncoding = WSMessageEncoding.Text;
                    wsHttpBinding.TextEncoding = System.Text.Encoding.UTF8;
                    wsHttpBinding.ReaderQuotas = new XmlDictionaryReaderQuotas();
                    // Nesting depth stays at 32 elements while the other reader quotas are raised
                    // to int.MaxValue.
                    wsHttpBinding.ReaderQuotas.MaxDepth = 32;
                    wsHttpBinding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                    wsHttpBinding.ReaderQuotas.MaxArrayLength = int.MaxValue;
                    wsHttpBinding.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
                    wsHttpBinding.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
                    // Reliable sessions are disabled two lines down, so Ordered and
                    // InactivityTimeout take effect only if Enabled is set to true.
                    wsHttpBinding.ReliableSession.Ordered = true;
                    wsHttpBinding.ReliableSession.Enabled = false;
                    wsHttpBinding.ReliableSession.InactivityTimeout = new TimeSpan(0, 10, 0);
                    // Only the transport credential type is set; the binding's default security
                    // mode is left in place.
                    wsHttpBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;

                    binding = wsHttpBinding;
                    #endregion

                    break;

                case WCFBinding.basicHttpBinding:

                    #region BasicHttpBinding Configuration
                    BasicHttpBinding basicHttpBinding = new BasicHttpBinding();
                    basicHttpBinding = new BasicHttpBinding();
                    basicHttpBinding.Name = "basicHttpBinding";
                    basicHttpBinding.CloseTimeout = new TimeSpan(0, 20, 0);
                    basicHttpBinding.OpenTimeout = new TimeSpan(0, 20, 0);
                    basicHttpBinding.ReceiveTimeout = new TimeSpan(0, 20, 0);
                    basicHttpBinding.SendTimeout = new TimeSpan(0, 20, 0);
                    basicHttpBinding.AllowCookies = false;
                    basicHttpBinding.BypassProxyOnLocal = false;
                    basicHttpBinding.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;
                    // With buffered transfer, WCF requires MaxBufferSize to equal
                    // MaxReceivedMessageSize, and both are int.MaxValue (2147483647) here.
                    basicHttpBinding.MaxBufferSize = int.MaxValue;
                    basicHttpBinding.MaxBufferPoolSize = 524288;
                    basicHttpBinding.MaxReceivedMessageSize = 2147483647;
                    basicHttpBinding.MessageEncoding = WSMessageEncoding.Text;
                    basicHttpBinding.TextEncoding = System.Text.Encoding.UTF8;
                    basicHttpBinding.TransferMode = TransferMode.Buffered; 
                    basicHttpBinding.ReaderQuotas = new XmlDictionaryReaderQuotas();
                    basicHttpBinding.ReaderQuotas.MaxDepth = 32;
                    basicHttpBinding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                    basicHttpBinding.ReaderQuotas.MaxArrayLength = int.MaxValue;
                    basicHttpBinding.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
                    basicHttpBinding.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;

                    // With security mode None, the transport and message settings below take
                    // effect only if Mode is changed to a mode that uses them.
                    basicHttpBinding.Security.Mode = BasicHttpSecurityMode.None;
                    basicHttpBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
                    basicHttpBinding.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.None;
                    basicHttpBinding.Security.Transport.Realm = string.Empty;
                    basicHttpBinding.Security.Message.ClientCredentialType = BasicHttpMessageCredentialType.UserName;
                    basicHttpBinding.Security.Message.AlgorithmSuite = System.ServiceModel.Security.SecurityAlgorithmSuite.Default;

                    binding = basicHttpBinding;
                    #endregion

                    break;

                case WCFBinding.netMsmqBinding:

                    #region NetMsmqBinding Configuration
                    NetMsmqBinding netMsmqBinding = new NetMsmqBinding();
                    netMsmqBinding.Name = "NetMsmqBinding";
                    // ExactlyOnce requires the target queue to be transactional; sending to a
                    // non-transactional queue with this binding fails.
                    netMsmqBinding.ExactlyOnce = true;
                    netMsmqBinding.DeadLetterQueue = DeadLetterQueue.System;
                    netMsmqBinding.MaxReceivedMessageSize = 2147483647;
                    // Poison-message handling: a failing message is retried 20 times, then after a
                    // 5-minute delay gets one more retry cycle, and if it still fails Drop
                    // discards it.
                    netMsmqBinding.MaxRetryCycles = 1;
                    netMsmqBinding.ReceiveErrorHandling = ReceiveErrorHandling.Drop;
                    netMsmqBinding.ReceiveRetryCount = 20;
                    netMsmqBinding.RetryCycleDelay = new TimeSpan(0, 5, 0);
                    netMsmqBinding.UseMsmqTracing = true;
                    // MSMQ transport security with no authentication and protection level None, so
                    // messages are neither signed nor encrypted, and the RC4Stream algorithm is
                    // not applied.
                    netMsmqBinding.Security.Mode = NetMsmqSecurityMode.Transport;
                    netMsmqBinding.Security.Transport.MsmqAuthenticationMode = MsmqAuthenticationMode.None;
                    netMsmqBinding.Security.Transport.MsmqEncryptionAlgorithm = MsmqEncryptionAlgorithm.RC4Stream;
                    netMsmqBinding.Security.Transport.MsmqProtectionLevel = System.Net.Security.ProtectionLevel.None;
                    netMsmqBinding.Security.Message.ClientCredentialType = MessageCredentialType.None;

                    binding = netMsmqBinding;
                    #endregion

                    break;

                case WCFBinding.tcpBinding:

                    #region NetTcpBinding Configuration
                    NetTcpBinding netTcpBinding = new NetTcpBinding();
                    netTcpBinding.Name = "NetTcpBinding";
                    netTcpBinding.CloseTimeout = ts;
                    netTcpBinding.OpenTimeout = ts;
                    netTcpBinding.ReceiveTimeout = ts;
                    netTcpBinding.SendTimeout = ts;
                    netTcpBinding.TransactionFlow = false;
                    netTcpBinding.TransactionProtocol = TransactionProtocol.OleTransactions;
                    netTcpBinding.TransferMode = TransferMode.Buffered;
                    netTcpBinding.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;
                    netTcpBinding.MaxBufferPoolSize = 524288;
                    // MaxBufferSize and MaxReceivedMessageSize are both 65536 (64 KB), matching as
                    // buffered transfer requires; larger messages are rejected.
                    netTcpBinding.MaxBufferSize = 65536;
                    // Caps the connection count at 10.
                    netTcpBinding.MaxConnections = 10;
                    netTcpBinding.MaxReceivedMessageSize = 65536;

                    netTcpBinding.ReaderQuotas = new XmlDictionaryReaderQuotas();
                    netTcpBinding.ReaderQuotas.MaxDepth = 32;
                    netTcpBinding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                    // String content is uncapped, but every message is limited to 64 KB above,
                    // which bounds strings too; arrays are capped at 16384 elements and each read
                    // at 4096 bytes.
                    netTcpBinding.ReaderQuotas.MaxArrayLength = 16384;
                    netTcpBinding.ReaderQuotas.MaxBytesPerRead = 4096;
                    netTcpBinding.ReaderQuotas.MaxNameTableCharCount = 16384;

                    // Transport security with EncryptAndSign, so the TCP channel both encrypts and
                    // signs messages.
                    netTcpBinding.Security.Mode = SecurityMode.Transport;
                    netTcpBinding.Security.Transport.ProtectionLevel = System.Net.Security.ProtectionLevel.EncryptAndSign;

                    binding= netTcpBinding;
                    #endregion

                    break;

                case WCFBinding.netNamedPipeBinding:

                    #region NetNamedPipeBinding Configuration
                    // Mirrors the TCP case value for value: 10-minute timeouts, 64 KB message and
                    // buffer limits, the same reader quotas and EncryptAndSign transport security.
                    NetNamedPipeBinding netNamedPipeBinding = new NetNamedPipeBinding();
                    netNamedPipeBinding.Name = "NetNamedPipeBinding";
                    netNamedPipeBinding.CloseTimeout = ts;
                    netNamedPipeBinding.OpenTimeout = ts;
                    netNamedPipeBinding.ReceiveTimeout = ts;
                    netNamedPipeBinding.SendTimeout = ts;
                    netNamedPipeBinding.TransactionFlow = false;
                    netNamedPipeBinding.TransactionProtocol = TransactionProtocol.OleTransactions;
                    netNamedPipeBinding.TransferMode = TransferMode.Buffered;
                    netNamedPipeBinding.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;
                    netNamedPipeBinding.MaxBufferPoolSize = 524288;
                    netNamedPipeBinding.MaxBufferSize = 65536;
                    netNamedPipeBinding.MaxConnections = 10;
                    netNamedPipeBinding.MaxReceivedMessageSize = 65536;

                    netNamedPipeBinding.ReaderQuotas = new XmlDictionaryReaderQuotas();
                    netNamedPipeBinding.ReaderQuotas.MaxDepth = 32;
                    netNamedPipeBinding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                    netNamedPipeBinding.ReaderQuotas.MaxArrayLength = 16384;
                    netNamedPipeBinding.ReaderQuotas.MaxBytesPerRead = 4096;
                    netNamedPipeBinding.ReaderQuotas.MaxNameTableCharCount = 16384;

                    netNamedPipeBinding.Security.Mode = NetNamedPipeSecurityMode.Transport;
                    netNamedPipeBinding.Security.Transport.ProtectionLevel = System.Net.Security.ProtectionLevel.EncryptAndSign;

                    binding = netNamedPipeBinding;
                    #endregion

                    break;
            }

            // Null if no case above matched bindingType.
            return binding;
        }
    }
}

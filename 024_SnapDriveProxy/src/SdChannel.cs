using System;
using System.Linq;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Xml;
using SMCoreContracts;

namespace SnapDrive.Proxy
{
    /// <summary>
    /// Holds one WCF client channel together with the URL it was built for. Derived classes decide
    /// how the channel is opened.
    /// </summary>
    public abstract class SdChannelBase : ISdCustomChannel, IDisposable
    {
        public abstract void OpenServiceChannel();
        protected IClientChannel channel;
        public virtual IClientChannel Channel
        {
            get { return channel; }
        }
        /// <summary>
        /// Empty until the constructor runs. IsHttpsEndPoint and IsNetTcpEndpoint return false for
        /// a null or empty URL.
        /// </summary>
        protected string endpointURL = string.Empty;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="url">URL to which proxy should connect.</param>
        protected SdChannelBase(string url)
        {
            endpointURL = url;
        }

        /// <summary>
        /// Event indicates the ServiceModelChannel has been closed for some reason, example: the service is terminated
        /// </summary>
        public event EventHandler FaultedEvent;

        /// <summary>
        /// API to close channel
        /// </summary>
        public virtual void CloseServiceChannel()
        {
            // Only an Opened channel is unhooked and closed. A faulted or created-but-unopened
            // channel keeps its reference and is not aborted here.
            try
            {
                if ((channel != null) && channel.State == CommunicationState.Opened)
                {
                    channel.Faulted -= OnChannelFaulted;
                    channel.Close();
                    // Errors from Close are swallowed, so Dispose never throws. If Close throws,
                    // channel is not set to null.
                    channel = null;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Dispose method
        /// </summary>
        public void Dispose()
        {
            CloseServiceChannel();
        }

        /// <summary>
        /// A method for setting the MaxItemsInObjectGraph of the DataContractSerializerOperationBehavior to a large number
        /// Passed ContractDescription is not null, so no need to do a null check, however each sub-object need to evaluated
        /// </summary>
        /// <param name="contractDescription"> Corresponding ContractDescription</param>
        public static void SetSmDataContractSerializerBehavior(ContractDescription contractDescription)
        {
            // Raises MaxItemsInObjectGraph to int.MaxValue on every operation, so large responses
            // are not rejected by the serializer. This must run before the factory is opened,
            // because WCF applies operation behaviors when the factory opens.
            try
            {
                if ((null == contractDescription) || (null == contractDescription.Operations))
                {
                    // there is nothing to work upon..
                    return;
                }

                // Each operation has its own catch, so one bad operation does not stop the rest
                // from being adjusted.
                foreach (var operation in contractDescription.Operations)
                {
                    try
                    {
                        // An operation in XmlSerializer format keeps its serializer (Mono would let an
                        // added data contract behavior replace it).
                        if ((null == operation) || (null == operation.Behaviors)
                            || operation.Behaviors.Contains(typeof(XmlSerializerOperationBehavior)))
                        {
                            continue;
                        }

                        // check for existence
                        bool exists = operation.Behaviors.Contains(typeof(DataContractSerializerOperationBehavior));

                        // An existing serializer behavior is changed in place rather than added
                        // again. Adding a second behavior of the same type to the collection would
                        // fail.
                        if (exists)
                        {
                            // retrieve the behavior first..
                            DataContractSerializerOperationBehavior dsb = operation.Behaviors[typeof(DataContractSerializerOperationBehavior)] as DataContractSerializerOperationBehavior;
                            if (null == dsb)
                            {
                                continue;
                            }

                            // adjust
                            dsb.MaxItemsInObjectGraph = int.MaxValue; ;
                        }
                        else
                        {
                            // new one
                            DataContractSerializerOperationBehavior dsb = new DataContractSerializerOperationBehavior(operation);
                            dsb.MaxItemsInObjectGraph = int.MaxValue;

                            // add the new behavior to the collection..
                            operation.Behaviors.Add(dsb);
                        }
                    }
                    catch
                    {
                        // eat-up the exception, its better than closing-the-proxy
                    }
                }
            }
            catch
            {
                // do not throw. eat-up the exception..
            }

            return;
        }

        /// <summary>
        /// Checks whether the channel is created with a https endpoint or not.
        /// </summary>
        /// <returns>true: If the channel is created with a https endpoint,
        /// false: otherwise </returns>
        protected bool IsHttpsEndPoint()
        {
            // The match ignores case and accepts the scheme anywhere in the URL, not only at the
            // start.
            if (string.IsNullOrEmpty(endpointURL))
            {
                return false;
            }
            else if (endpointURL.ToLower().Contains("https://"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks whether the channel is created with a NetTcp endpoint or not.
        /// </summary>
        /// <returns>true: If the channel is created with a NetTcp endpoint,
        /// false: otherwise </returns>
        protected bool IsNetTcpEndpoint()
        {
            if (string.IsNullOrEmpty(endpointURL))
            {
                return false;
            }
            else if (endpointURL.ToLower().Contains("net.tcp://"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Event that is handling the proxy closure due to invalid channel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnChannelFaulted(object sender, EventArgs e)
        {
            // Exceptions thrown by subscribers are swallowed, so a failing handler cannot break
            // the WCF fault notification.
            if (FaultedEvent != null)
            {
                try
                {
                    FaultedEvent(sender, e);
                }
                catch (System.Exception)
                { }
            }
        }
    }

    /// <summary>
    /// Generic Client side Base Class for creating a wrapper around the service channel and hosting it as a secure tcp client
    /// </summary>
    public class SdChannel<T> : SdChannelBase where T : IClientChannel
    {
        /// <summary>
        /// Reading underlying channel for an SdChannelBase for operating it exclusively..
        /// </summary>
        public T Proxy
        {
            // This is an unchecked cast of the stored channel. It is null when no channel was
            // created, for example when the URL is not net.tcp.
            get { return (T)base.channel; }
        }

        private readonly string ProxyName = "SnapDrive";

        InstanceContext context;
        ChannelFactory<T> channelFactory;
        DuplexChannelFactory<T> duplexChannelFactory;

        /// <summary>
        /// The channel is opened inside the constructor, so construction fails with PelnetiaException
        /// when the service cannot be reached.
        /// </summary>
        public SdChannel(string url)
            : base(url)
        {
            OpenServiceChannel();
        }

        #region Constructor
        /// <summary>
        /// A non-null InstanceContext makes CreateTcpChannel build a duplex factory, so the service
        /// can call back into that object.
        /// </summary>
        public SdChannel(string url, InstanceContext instaneContext)
            : base(url)
        {
            context = instaneContext;
            OpenServiceChannel();
        }
        #endregion

        #region Public Methods
        public override void OpenServiceChannel()
        {
            try
            {
                // Only net.tcp URLs produce a channel. Any other URL leaves channel null without
                // raising an error.
                if (IsNetTcpEndpoint())
                {
                    CreateTcpChannel();
                }
            }
            catch (System.Exception ex)
            {
                // Every failure is wrapped with the endpoint URL in the message, and the cause is
                // kept as the inner exception.
                throw new PelnetiaException(string.Format(Resources.SDResources.SDCHANNE_FAILEDTOES_312, endpointURL), ex);
            }
        }
        #endregion

        #region Operators
        public static implicit operator T(SdChannel<T> channel)
        {
            // A null wrapper converts to null rather than throwing.
            if (null == channel)
            {
                return default(T);
            }

            return channel.Proxy;
        }
        #endregion

        /// <summary>
        /// Method to create a client for the NetTcpBinding
        /// </summary>
        private void CreateTcpChannel()
        {
            string serviceName = String.Empty;
            NetTcpBinding tcpb = new NetTcpBinding();
            // All timeouts are set to TimeSpan.MaxValue, so long storage operations are never cut
            // off by the client. As a result, a hung call also waits indefinitely.
            tcpb.ReceiveTimeout = TimeSpan.MaxValue;
            tcpb.SendTimeout = TimeSpan.MaxValue;
            tcpb.OpenTimeout = TimeSpan.MaxValue;
            tcpb.CloseTimeout = TimeSpan.MaxValue;
            // The message size and reader quotas are set to their maximums, so large result sets
            // are accepted in a single message.
            tcpb.MaxReceivedMessageSize = Int32.MaxValue;
            XmlDictionaryReaderQuotas xdrq = new XmlDictionaryReaderQuotas();

            xdrq.MaxArrayLength = Int32.MaxValue;
            xdrq.MaxBytesPerRead = Int32.MaxValue;
            xdrq.MaxDepth = Int32.MaxValue;
            xdrq.MaxNameTableCharCount = Int32.MaxValue;
            xdrq.MaxStringContentLength = Int32.MaxValue;
            tcpb.ReaderQuotas = xdrq;

            if (null != tcpb.ReliableSession)
            {
                tcpb.ReliableSession.InactivityTimeout = TimeSpan.MaxValue;
            }

            // Transport security with the default Windows credential type. The server must present
            // an identity that matches the SPN below.
            tcpb.Security.Mode = SecurityMode.Transport;

            // The SPN names the host of the URL, for example "SnapDrive/localhost".
            serviceName = string.Format("{0}/{1}", ProxyName, new Uri(endpointURL).Host);
            var clientEndpoint = new EndpointAddress(new Uri(endpointURL), EndpointIdentity.CreateSpnIdentity(serviceName));

            if (null == context)
            {
                channelFactory = new ChannelFactory<T>(tcpb, clientEndpoint);
                // Delegation lets the service use the caller's Windows identity when it reaches
                // further machines on the caller's behalf.
                channelFactory.Credentials.Windows.AllowedImpersonationLevel = TokenImpersonationLevel.Delegation;
                if (  (null != channelFactory)
                    && (null != channelFactory.Endpoint)
                    && (null != channelFactory.Endpoint.Contract))
                {
                    SetSmDataContractSerializerBehavior(channelFactory.Endpoint.Contract);
                }

                // The serializer behavior is set before Open, because the contract description
                // cannot be changed after the factory opens.
                channelFactory.Open();
                channel = (IClientChannel)channelFactory.CreateChannel();
            }
            else
            {
                duplexChannelFactory = new DuplexChannelFactory<T>(context, tcpb, clientEndpoint);
                duplexChannelFactory.Credentials.Windows.AllowedImpersonationLevel = TokenImpersonationLevel.Delegation;
                if (  (null != duplexChannelFactory)
                    && (null != duplexChannelFactory.Endpoint)
                    && (null != duplexChannelFactory.Endpoint.Contract))
                {
                    SetSmDataContractSerializerBehavior(duplexChannelFactory.Endpoint.Contract);
                }

                duplexChannelFactory.Open();
                channel = (IClientChannel)duplexChannelFactory.CreateChannel();
            }

            // The longest wait that Mono's net.tcp channel can turn into a socket timeout (int milliseconds):
            // TimeSpan.MaxValue becomes a negative one on x86-64, and every call fails.
            channel.OperationTimeout = TimeSpan.FromMilliseconds(int.MaxValue);
            // Removing the handler before adding it means the handler is never attached twice to
            // the same channel.
            channel.Faulted -= OnChannelFaulted;
            channel.Faulted += OnChannelFaulted;
            // The channel is opened here so that connection and authentication errors surface in
            // the constructor rather than on the first call.
            channel.Open();
        }
    }
}

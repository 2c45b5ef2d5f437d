// Stand-in for the Windows Net.Tcp Port Sharing service, which lets the many WCF hosts of one
// process listen on one net.tcp port. Mono has none: each host listens on a free loopback port and
// one listener on the shared port passes each connection on to the host its Via names.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.Text;
using System.Threading;

namespace NetTcpPortSharing
{
    /// <summary>
    /// The service behaviour (named netTcpPortSharing in the configuration) that lets every
    /// ServiceHost of this process listen on the one net.tcp port of its endpoint addresses, as WCF
    /// on Windows does by sharing a port's listener among the hosts of a process. Mono opens a
    /// listener per host, so only the first host would get the port: here each host listens on a
    /// free loopback port instead, and one listener on the shared port hands each connection to the
    /// host whose address the connection names (the Via record of its net.tcp preamble).
    /// </summary>
    public class NetTcpPortSharingElement : BehaviorExtensionElement
    {
        public override Type BehaviorType
        {
            get { return typeof(NetTcpPortSharingBehavior); }
        }

        protected override object CreateBehavior()
        {
            return new NetTcpPortSharingBehavior();
        }
    }

    public class NetTcpPortSharingBehavior : IServiceBehavior
    {
        /// <summary>
        /// Runs before the host builds its listeners. Endpoints that share a binding share one
        /// listener, so they get one loopback port.
        /// </summary>
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase,
            Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
            var listenPorts = new Dictionary<Binding, int>();
            foreach (ServiceEndpoint endpoint in endpoints)
            {
                Uri address = endpoint.Address.Uri;
                if (address.Scheme != Uri.UriSchemeNetTcp || endpoint.ListenUri != address)
                {
                    continue;
                }

                int listenPort;
                if (!listenPorts.TryGetValue(endpoint.Binding, out listenPort))
                {
                    listenPort = NetTcpSharedPort.FreeLoopbackPort();
                    listenPorts.Add(endpoint.Binding, listenPort);
                }
                NetTcpSharedPort.Route(address, listenPort, serviceHostBase);
                endpoint.ListenUri = new UriBuilder(address) { Host = IPAddress.Loopback.ToString(), Port = listenPort }.Uri;
            }
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }
    }

    /// <summary>
    /// One shared port: its listener and the loopback port of each endpoint path. The listener
    /// stops when the last host routed to it closes.
    /// </summary>
    internal class NetTcpSharedPort
    {
        private const byte VersionRecord = 0x00;
        private const byte ModeRecord = 0x01;
        private const byte ViaRecord = 0x02;

        private static readonly Dictionary<int, NetTcpSharedPort> sharedPorts = new Dictionary<int, NetTcpSharedPort>();

        private readonly int port;
        private readonly TcpListener listener;
        private readonly Dictionary<string, int> routes = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<ServiceHostBase, List<string>> hostPaths = new Dictionary<ServiceHostBase, List<string>>();

        private NetTcpSharedPort(Uri address)
        {
            port = address.Port;
            IPAddress ip = string.Equals(address.Host, "localhost", StringComparison.OrdinalIgnoreCase)
                ? IPAddress.Any
                : Dns.GetHostEntry(address.Host).AddressList[0];
            listener = new TcpListener(ip, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true, Name = "net.tcp port " + port }.Start();
        }

        internal static int FreeLoopbackPort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int free = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return free;
        }

        internal static void Route(Uri address, int listenPort, ServiceHostBase host)
        {
            lock (sharedPorts)
            {
                NetTcpSharedPort shared;
                if (!sharedPorts.TryGetValue(address.Port, out shared))
                {
                    shared = new NetTcpSharedPort(address);
                    sharedPorts.Add(address.Port, shared);
                }

                string path = PathOf(address);
                shared.routes[path] = listenPort;
                List<string> paths;
                if (!shared.hostPaths.TryGetValue(host, out paths))
                {
                    paths = new List<string>();
                    shared.hostPaths.Add(host, paths);
                    EventHandler release = (sender, e) => shared.Release(host);
                    host.Closed += release;
                    host.Faulted += release;
                }
                paths.Add(path);
            }
        }

        private void Release(ServiceHostBase host)
        {
            lock (sharedPorts)
            {
                List<string> paths;
                if (!hostPaths.TryGetValue(host, out paths))
                {
                    return;
                }
                hostPaths.Remove(host);
                foreach (string path in paths)
                {
                    routes.Remove(path);
                }
                if (hostPaths.Count == 0)
                {
                    sharedPorts.Remove(port);
                    listener.Stop();
                }
            }
        }

        private static string PathOf(Uri address)
        {
            return address.AbsolutePath.TrimEnd('/');
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    // The listener was stopped.
                    return;
                }
                ThreadPool.QueueUserWorkItem(Forward, client);
            }
        }

        /// <summary>
        /// Reads the preamble up to the Via, connects to the host listening for that path and
        /// passes the bytes both ways until either side closes. A connection to a path that no
        /// host serves is closed.
        /// </summary>
        private void Forward(object state)
        {
            var client = (TcpClient)state;
            TcpClient target = null;
            try
            {
                NetworkStream clientStream = client.GetStream();
                var preamble = new MemoryStream();
                string via = ReadVia(clientStream, preamble);
                int listenPort;
                lock (sharedPorts)
                {
                    if (via == null || !routes.TryGetValue(PathOf(new Uri(via)), out listenPort))
                    {
                        client.Close();
                        return;
                    }
                }

                target = new TcpClient();
                target.Connect(IPAddress.Loopback, listenPort);
                NetworkStream targetStream = target.GetStream();
                targetStream.Write(preamble.GetBuffer(), 0, (int)preamble.Length);

                TcpClient clientSide = client, targetSide = target;
                var toTarget = new Thread(() => Pump(clientStream, targetSide)) { IsBackground = true };
                toTarget.Start();
                Pump(targetStream, clientSide);
                toTarget.Join();
            }
            catch (Exception)
            {
            }
            finally
            {
                client.Close();
                if (target != null)
                {
                    target.Close();
                }
            }
        }

        private static void Pump(Stream from, TcpClient to)
        {
            try
            {
                from.CopyTo(to.GetStream());
                to.Client.Shutdown(SocketShutdown.Send);
            }
            catch (Exception)
            {
                to.Close();
            }
        }

        /// <summary>
        /// The version, mode and via records of a net.tcp preamble; every byte read is kept in
        /// preamble. Null when the stream does not start that way.
        /// </summary>
        private static string ReadVia(Stream stream, MemoryStream preamble)
        {
            if (ReadByte(stream, preamble) != VersionRecord)
            {
                return null;
            }
            ReadByte(stream, preamble);
            ReadByte(stream, preamble);
            if (ReadByte(stream, preamble) != ModeRecord)
            {
                return null;
            }
            ReadByte(stream, preamble);
            if (ReadByte(stream, preamble) != ViaRecord)
            {
                return null;
            }

            int length = 0;
            for (int shift = 0; ; shift += 7)
            {
                int b = ReadByte(stream, preamble);
                length |= (b & 0x7F) << shift;
                if ((b & 0x80) == 0)
                {
                    break;
                }
            }
            var via = new byte[length];
            for (int i = 0; i < length; i++)
            {
                via[i] = (byte)ReadByte(stream, preamble);
            }
            return Encoding.UTF8.GetString(via);
        }

        private static int ReadByte(Stream stream, MemoryStream preamble)
        {
            int b = stream.ReadByte();
            if (b < 0)
            {
                throw new EndOfStreamException();
            }
            preamble.WriteByte((byte)b);
            return b;
        }
    }
}

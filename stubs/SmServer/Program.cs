// Stand-in for the central management server that the Sm* commands (030) reach through 008's
// proxies: REST POST {base}//<Service>.svc//<Operation> (JSON in, XML out) on port 8146. This file
// starts it: one WCF host (webHttpBinding, webHttp behaviour) with an endpoint per service contract
// of 001, and the Web API beside it ({base}/services/..., SmServer.WebApi.cs). Start: mono SmServer.exe,
// with SMSERVER_USER and SMSERVER_PASSWORD naming the one account that may open a session (none is open
// without them).
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using SnapMgrContracts;

namespace SmServer
{
    public static class Program
    {
        /// <summary>
        /// The path each contract is served under, as the proxies name it.
        /// </summary>
        private static readonly Dictionary<Type, string> Services = new Dictionary<Type, string>
        {
            { typeof(IRbac), "RbacService.svc" },
            { typeof(ISMHostService), "HostService.svc" },
            { typeof(ISMHostGroupService), "HostGroupService.svc" },
            { typeof(ISMPolicy), "PolicyManagementService.svc" },
            { typeof(IProtectionGroup), "ProtectionGroupService.svc" },
            { typeof(ISMBackupService), "BackupService.svc" },
            { typeof(ISmBackupRepository), "BackupMetadataService.svc" },
            { typeof(ISMRestoreService), "RestoreService.svc" },
            { typeof(ISMCloneManagementService), "CloneManagementService.svc" },
            { typeof(ISMVericationMgtService), "VerificationService.svc" },
            { typeof(ISMDiscoveryService), "DiscoveryService.svc" },
            { typeof(IPlugin), "PluginService.svc" },
            { typeof(ISMStorageService), "StorageService.svc" },
            { typeof(ISMReportService), "ReportService.svc" },
            { typeof(IHypervisor), "HypervisorService.svc" },
            { typeof(ISMMigrationService), "MigrationService.svc" },
            { typeof(IJobStatus), "JobStatusService.svc" },
            { typeof(IJobManagement), "JobManagerService.svc" },
            { typeof(IRepositoryManagement), "services/RepositoryManagement" },
        };

        public static void Main(string[] args)
        {
            string baseAddress = ConfigurationManager.AppSettings["BaseAddress"] ?? "http://localhost:8146/";
            ServiceHost host = Start(baseAddress, Environment.GetEnvironmentVariable("SMSERVER_USER"),
                Environment.GetEnvironmentVariable("SMSERVER_PASSWORD"));
            Console.WriteLine("Management server listening on " + baseAddress);
            ServerLog.Write("Management server listening on " + baseAddress);
            Thread.Sleep(Timeout.Infinite);
            host.Close();
        }

        /// <summary>
        /// Opens the services under baseAddress; user and password are the account Login accepts.
        /// </summary>
        public static ServiceHost Start(string baseAddress, string user, string password)
        {
            Uri root = new Uri(baseAddress.TrimEnd('/') + "/");
            var server = new SmServer(root.AbsoluteUri.TrimEnd('/'), user, password);
            var host = new ServiceHost(server);
            var binding = BodylessPostEncoding.Around(new WebHttpBinding { MaxReceivedMessageSize = int.MaxValue });
            foreach (var service in Services)
            {
                // All endpoints listen at the root: the callers' "//" paths match no narrower prefix.
                var endpoint = host.AddServiceEndpoint(service.Key, binding, new Uri(root, service.Value + "/"), root);
                endpoint.Behaviors.Add(new SlashTolerantWebHttpBehavior());
            }
            // Requests are served side by side (Selector below), and Mono's configuration adds a section group to its
            // cache on first read without a lock: two first requests reading the serializer's section at once threw
            // ("Item has already been added"), and Mono's fault writer then ended the process. It is read here first.
            ConfigurationManager.GetSection("system.runtime.serialization/dataContractSerializer");
            host.Open();
            var webApi = new WebApi(server, root);
            host.Closed += (sender, e) => webApi.Dispose();
            return host;
        }

        /// <summary>
        /// The webHttp behaviour, reading a request path with doubled slashes ("//RbacService.svc//Login")
        /// as the single-slash one, and taking the next request while one is served.
        /// </summary>
        private class SlashTolerantWebHttpBehavior : WebHttpBehavior
        {
            private static Uri Collapse(Uri uri)
            {
                var builder = new UriBuilder(uri);
                while (builder.Path.Contains("//"))
                {
                    builder.Path = builder.Path.Replace("//", "/");
                }
                return builder.Uri;
            }

            public override void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
            {
                base.ApplyDispatchBehavior(endpoint, endpointDispatcher);
                endpointDispatcher.AddressFilter = new PrefixFilter(endpoint.Address.Uri);
                endpointDispatcher.DispatchRuntime.OperationSelector = new Selector(endpointDispatcher.DispatchRuntime.OperationSelector, endpointDispatcher.ChannelDispatcher);
            }

            private class PrefixFilter : MessageFilter
            {
                private readonly string prefix;

                public PrefixFilter(Uri address)
                {
                    prefix = address.AbsoluteUri.TrimEnd('/') + "/";
                }

                public override bool Match(Message message)
                {
                    return Collapse(message.Headers.To).AbsoluteUri.StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
                }

                public override bool Match(MessageBuffer buffer)
                {
                    Message message = buffer.CreateMessage();
                    try
                    {
                        return Match(message);
                    }
                    finally
                    {
                        message.Close();
                    }
                }
            }

            private class Selector : IDispatchOperationSelector
            {
                private readonly IDispatchOperationSelector inner;
                private readonly ChannelDispatcher dispatcher;

                public Selector(IDispatchOperationSelector inner, ChannelDispatcher dispatcher)
                {
                    this.inner = inner;
                    this.dispatcher = dispatcher;
                }

                public string SelectOperation(ref Message message)
                {
                    Uri to = Collapse(message.Headers.To);
                    message.Headers.To = to;
                    message.Properties.Via = to;
                    ServerLog.Write("POST {0}", to.AbsolutePath);
                    // Mono's HTTP channel listener hands its dispatcher the channel that takes the next request only once
                    // the last one is closed, after its reply: a host's call-back (job status) would wait for the call
                    // that waits for the host. Let it hand that channel out now, so that requests are served side by
                    // side, up to the service throttle, as ConcurrencyMode.Multiple has them on Windows.
                    FieldInfo accept = dispatcher.Listener.GetType().GetField("accept_channel_handle", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (accept != null)
                    {
                        ((EventWaitHandle)accept.GetValue(dispatcher.Listener)).Set();
                    }
                    return inner.SelectOperation(ref message);
                }
            }
        }
    }
}

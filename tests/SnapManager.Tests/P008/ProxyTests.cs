/*
 * Tests the SnapManager service proxies against OneShotServer, a local HTTP listener that answers
 * a single request and records its path, method and body. This lets each test check where a proxy
 * sent its call and how it read the reply. The test class constructor registers a
 * ProxyServiceManager with ServiceLocator before every test, because the proxies and
 * WithWebServiceOffNothingIsSent go through ServiceLocator.ServiceManager. Tests that read what
 * the server recorded call Dispose first, which waits for the answering thread. The EMS test
 * resets the static SMS base URL in a finally block.
 */
using System;
using System.IO;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Threading;
using SMCoreContracts;
using SnapManager.SMSProxy;
using SnapMgrContracts;
using SnapMgrHelper;
using Xunit;

namespace SnapManager.Tests.P008
{
    /// <summary>
    /// A server on localhost that answers one request with the given status and body, and keeps
    /// the path and method it was asked for.
    /// </summary>
    internal sealed class OneShotServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Thread thread;

        public OneShotServer(int status, string body)
        {
            var random = new Random();
            // Ports are drawn from 20000 to 59999, since Random.Next excludes its upper bound. A
            // port that will not start is redrawn, and the failure at attempt 21 (the 22nd try) is
            // rethrown. Prefixes are cleared first so only the current port is listened on.
            for (int attempt = 0; ; attempt++)
            {
                Port = random.Next(20000, 60000);
                listener.Prefixes.Clear();
                listener.Prefixes.Add(string.Format("http://localhost:{0}/", Port));
                try
                {
                    listener.Start();
                    break;
                }
                catch (HttpListenerException)
                {
                    if (attempt > 20) throw;
                }
            }
            // GetContext blocks until one request arrives, and the thread serves only that one: it
            // stores the URL, method and body before sending the status and body. IsBackground
            // keeps a server that is never called from holding the process open.
            thread = new Thread(() =>
            {
                HttpListenerContext context = listener.GetContext();
                RawUrl = context.Request.RawUrl;
                Method = context.Request.HttpMethod;
                using (var reader = new StreamReader(context.Request.InputStream))
                {
                    RequestBody = reader.ReadToEnd();
                }
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/xml";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }) { IsBackground = true };
            thread.Start();
        }

        public int Port { get; private set; }
        public string RawUrl { get; private set; }
        public string Method { get; private set; }
        public string RequestBody { get; private set; }

        public void Dispose()
        {
            // Join makes the properties set by the thread readable once it has finished; after 5 s
            // the listener is closed regardless.
            thread.Join(5000);
            listener.Close();
        }
    }

    public class ProxyTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so a new manager is registered before every
        /// test, including after a test turns UseWebService off on the one it reads.
        /// </summary>
        public ProxyTests()
        {
            ServiceLocator.RegisterService(new ProxyServiceManager<IServiceManager>());
        }

        [Fact]
        public void HypervisorCallPostsToTheHypervisorServiceOfTheTargetServer()
        {
            string reply = SmSerializer.Serialize(new SmReleaseCloneLockResponse { Result = new SMResult("released", 0) }, true);
            using (var server = new OneShotServer(200, reply))
            {
                var request = new SmReleaseCloneLockRequest { TargetServerUrl = "http://localhost:" + server.Port };

                SmReleaseCloneLockResponse response = new HypervisorProxy().ReleaseCloneLock(request);

                server.Dispose();
                Assert.Equal("POST", server.Method);
                // The expected path has double slashes between its parts, exactly as the proxy
                // sends it.
                Assert.Equal("//HypervisorService.svc//ReleaseCloneLock", server.RawUrl);
                Assert.Equal("released", response.Result._message);
            }
        }

        [Fact]
        public void WithWebServiceOffNothingIsSent()
        {
            ServiceLocator.ServiceManager.UseWebService = false;

            Assert.Null(new JobsProxy().UpdateJobStatus(new SmUpdateJobStatusRequest()));
        }

        [Fact]
        public void ApiCallThatTheServerRefusesComesBackAsAFailedResult()
        {
            using (var server = new OneShotServer(500, "no ems here"))
            {
                RestAdapter.SetSMSBaseUrl("http://localhost:" + server.Port + "/");
                try
                {
                    SmResponse response = new EmsProxy().EnableDataCollectionEmsAsync().Result;

                    server.Dispose();
                    Assert.Equal("/services/ems/EnableDataCollectionEms", server.RawUrl);
                    Assert.True(response.Result.Failed());
                }
                finally
                {
                    // The base URL is static; resetting it keeps later tests from calling this
                    // server's closed port.
                    RestAdapter.SetSMSBaseUrl(string.Empty);
                }
            }
        }

        [Fact]
        public void AServiceCallClosesTheFactoryOfItsChannel()
        {
            IChannel channel = null;
            string errorMessage;

            new ProxyServiceManager<IServiceManager>().InvokeService<IJobManagement>(service =>
            {
                // A WCF client channel object implements IChannel, which lets the test reach its
                // factory after InvokeService returns. Whether GetJobStatus succeeds is not
                // asserted; errorMessage only fills the out parameter.
                channel = (IChannel)service;
                service.GetJobStatus(new JobStatusRequest());
            }, out errorMessage, WCFBinding.basicHttpBinding);

            Assert.Equal(CommunicationState.Closed, channel.GetProperty<IChannelFactory>().State);
        }

        [Fact]
        public void ChannelUrlsGoToLocalhostAndMsmqToTheJobStatusQueue()
        {
            Assert.Equal("net.tcp://localhost/CSMService/StorageService.svc", ProxyServiceManager<IServiceManager>.GetURL("StorageService.svc", "net.tcp"));
            // The MSMQ scheme is given in upper case, and only the end of the queue path is
            // checked.
            Assert.EndsWith("/private/JobStatusService/JobStatus.svc", ProxyServiceManager<IServiceManager>.GetURL("StorageService.svc", "NET.MSMQ"));
        }
    }
}

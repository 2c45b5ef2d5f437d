/*
 * Pins how a request builds its service URL. The request's own TargetServerUrl comes first, then
 * the process-wide base URL set through RestAdapter, then https on port 8146 with the request's
 * host, or localhost. The SmCore variant uses http, the host's port, and localhost for a
 * co-located host. The base URL is static, so each test that sets it resets it to empty in
 * finally.
 */
using SMCoreContracts;
using SnapMgrHelper;
using Xunit;

namespace SnapManager.Tests.P034
{
    public class RestAdapterTests
    {
        [Fact]
        public void TargetServerUrlWinsOverTheServerBaseUrl()
        {
            RestAdapter.SetSMSBaseUrl("https://sms:9000");
            try
            {
                var request = new SmRequest { TargetServerUrl = "https://target:8146" };

                Assert.Equal("https://target:8146//JobService.svc//GetJob", request.ConfigureURL("JobService.svc", "GetJob"));
            }
            finally
            {
                RestAdapter.SetSMSBaseUrl(string.Empty);
            }
        }

        [Fact]
        public void ServerBaseUrlIsUsedWhenTheRequestNamesNoServer()
        {
            RestAdapter.SetSMSBaseUrl("https://sms:9000");
            try
            {
                Assert.Equal("https://sms:9000//JobService.svc//GetJob", new SmRequest().ConfigureURL("JobService.svc", "GetJob"));
            }
            finally
            {
                RestAdapter.SetSMSBaseUrl(string.Empty);
            }
        }

        [Fact]
        public void WithoutServerOrSettingsTheDefaultsAndTheRequestHostAreUsed()
        {
            var request = new SmRequest();
            request.HostEx.Host = "server1";

            Assert.Equal("https://server1:8146//JobService.svc//GetJob", request.ConfigureURL("JobService.svc", "GetJob"));
            // A null HostEx falls back to localhost, just as a request with no host name would.
            Assert.Equal("https://localhost:8146//JobService.svc//GetJob", new SmRequest { HostEx = null }.ConfigureURL("JobService.svc", "GetJob"));
        }

        [Fact]
        public void SmCoreUrlTakesTheHostPortAndColocatedHostsGoToLocalhost()
        {
            var request = new SmRequest();
            request.HostEx.Port = "9145";
            request.HostEx.HostName = "node1";
            request.HostEx.ColoHost = true;

            Assert.Equal("http://localhost:9145//HostService.svc//Ping", request.ConfigureURLSmCore("HostService.svc", "Ping"));
        }
    }
}

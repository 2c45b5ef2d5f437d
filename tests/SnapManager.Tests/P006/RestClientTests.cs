using System.Net;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapManager.Tests.P008;
using Xunit;

namespace SnapManager.Tests.P006
{
    public class RestClientTests
    {
        // The SnapDrive service asks SMCore for its storage connections at start: a server that refuses the
        // call must come back as an error, not as a null reply that reads like an empty one.
        [Fact]
        public void ACallTheServerRefusesThrowsInsteadOfReturningNull()
        {
            using (var server = new OneShotServer(500, "no storage here"))
            {
                string url = "http://localhost:" + server.Port + "/SMCoreCacheService/GetStorageConnection";

                Assert.Throws<WebException>(() => RestClient.Invoke<SmGetStorageConnectionRequest, SmGetStorageConnectionResponse>(new SmGetStorageConnectionRequest(), "POST", url, true));
            }
        }
    }
}

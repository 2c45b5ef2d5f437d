/*
 * Round-trips a network resource id through DataContractSerializer in memory and checks that its
 * single address comes back exactly once after deserialization.
 */
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using SMCoreContracts;
using Xunit;

namespace SnapManager.Tests.P009
{
    public class SDNetworkResourceIdTests
    {
        [Fact]
        public void AnAddressArrivesOnceAfterTheWire()
        {
            var id = new SDNetworkResourceId { Name = "svm1" };
            id.IPAddresses.Add(IPAddress.Parse("10.0.0.5"));
            var serializer = new DataContractSerializer(typeof(SDNetworkResourceId));
            var stream = new MemoryStream();
            serializer.WriteObject(stream, id);
            // Rewinds the stream so ReadObject starts at the first byte written rather than at the
            // end.
            stream.Position = 0;

            var received = (SDNetworkResourceId)serializer.ReadObject(stream);

            Assert.Equal(new[] { IPAddress.Parse("10.0.0.5") }, received.IPAddresses);
        }
    }
}

/*
 * Round-trips one SMResult through each SmSerializer writer and reader pair: XML text, data
 * contract bytes and the binary pair. Each checks that the error code and message survive.
 * Malformed XML is expected to surface as a FaultException carrying SmFault.
 */
using System.ServiceModel;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrHelper;
using Xunit;

namespace SnapManager.Tests.P034
{
    public class SmSerializerTests
    {
        private static SMResult Sample()
        {
            // The assertions pin that the constructor's first argument lands in _message and the
            // second in _errorCode.
            return new SMResult("volume offline", 42);
        }

        [Fact]
        public void XmlRoundTrip()
        {
            SMResult back = SmSerializer.DeSerializeStr<SMResult>(SmSerializer.Serialize(Sample(), true));

            Assert.Equal(42, back._errorCode);
            Assert.Equal("volume offline", back._message);
        }

        [Fact]
        public void DataContractRoundTripThroughBytes()
        {
            SMResult back = SmSerializer.ReadBinary<SMResult>(SmSerializer.WriteBinary(Sample()));

            Assert.Equal(42, back._errorCode);
            Assert.Equal("volume offline", back._message);
        }

        [Fact]
        public void CompressedBinaryRoundTrip()
        {
            SMResult back = SmSerializer.DeSerializeBinary<SMResult>(SmSerializer.SerializeBinary(Sample()));

            Assert.Equal(42, back._errorCode);
            Assert.Equal("volume offline", back._message);
        }

        [Fact]
        public void BadXmlBecomesAFault()
        {
            Assert.Throws<FaultException<SmFault>>(() => SmSerializer.DeSerializeStr<SMResult>("<not-a-result"));
        }
    }
}

using System.Linq;
using System.Runtime.InteropServices;
using SnapDrive.HostUtilities.ClusApi;
using Xunit;

namespace SnapManager.Tests.P006
{
    public class ClusterPropertyListTests
    {
        // The buffer Resource.SetPrivateProperties hands to the cluster is the one GetProperties parses from
        // the cluster's answer: the properties must come back with their names, formats and values.
        [Fact]
        public void PropertiesWrittenToAListAreReadBackInOrder()
        {
            using (var list = new PropertyList(4096))
            {
                list.SetProperties(new[]
                {
                    new ClusterProperty { Name = "DiskSignature", PropertyFormat = CLUSTER_PROPERTY_FORMAT.Dword, PropertyType = CLUSTER_PROPERTY_TYPE.CLUSPROP_TYPE_LIST_VALUE, Value = 0x1A2B3C4Du },
                    new ClusterProperty { Name = "DiskPath", PropertyFormat = CLUSTER_PROPERTY_FORMAT.FormatSz, PropertyType = CLUSTER_PROPERTY_TYPE.CLUSPROP_TYPE_LIST_VALUE, Value = @"C:\Mounts\Lun1" },
                    new ClusterProperty { Name = "Nodes", PropertyFormat = CLUSTER_PROPERTY_FORMAT.MultiSz, PropertyType = CLUSTER_PROPERTY_TYPE.CLUSPROP_TYPE_LIST_VALUE, Value = new[] { "N1", "N2" } }
                });

                var read = list.GetProperties();

                Assert.Equal(new[] { "DiskSignature", "DiskPath", "Nodes" }, read.Select(p => p.Name).ToArray());
                Assert.Equal(0x1A2B3C4Du, read[0].Value);
                Assert.Equal(CLUSTER_PROPERTY_FORMAT.FormatSz, read[1].PropertyFormat);
                Assert.Equal(@"C:\Mounts\Lun1", read[1].Value);
                Assert.Equal(new[] { "N1", "N2" }, (string[])read[2].Value);
            }
        }

        // Resource.SetPrivateProperties starts from a fixed buffer: a value longer than the room left must
        // grow it before it is written, and come back whole.
        [Fact]
        public void AValueLongerThanTheBufferGrowsItBeforeItIsWritten()
        {
            var path = @"C:\Mounts\" + new string('L', 3000);
            using (var list = new PropertyList(64))
            {
                list.SetProperties(new[]
                {
                    new ClusterProperty { Name = "DiskPath", PropertyFormat = CLUSTER_PROPERTY_FORMAT.FormatSz, PropertyType = CLUSTER_PROPERTY_TYPE.CLUSPROP_TYPE_LIST_VALUE, Value = path },
                    new ClusterProperty { Name = "DiskSignature", PropertyFormat = CLUSTER_PROPERTY_FORMAT.Dword, PropertyType = CLUSTER_PROPERTY_TYPE.CLUSPROP_TYPE_LIST_VALUE, Value = 0x1A2B3C4Du }
                });

                var read = list.GetProperties();

                Assert.Equal(path, read[0].Value);
                Assert.Equal(0x1A2B3C4Du, read[1].Value);
            }
        }

        // The cluster pads every value to a DWORD boundary: after a five-byte binary value the next
        // property starts three bytes on, and GetProperties must find it there.
        [Fact]
        public void APropertyAfterAnOddLengthBinaryValueIsReadFromTheAlignedOffset()
        {
            var bytes = new byte[]
            {
                2, 0, 0, 0,
                3, 0, 4, 0, 4, 0, 0, 0, (byte)'A', 0, 0, 0,
                1, 0, 1, 0, 5, 0, 0, 0, 1, 2, 3, 4, 5, 0, 0, 0,
                0, 0, 0, 0,
                3, 0, 4, 0, 4, 0, 0, 0, (byte)'B', 0, 0, 0,
                2, 0, 1, 0, 4, 0, 0, 0, 0x4D, 0x3C, 0x2B, 0x1A,
                0, 0, 0, 0,
                0, 0, 0, 0
            };
            using (var list = new PropertyList(128))
            {
                Marshal.Copy(bytes, 0, list.Buffer, bytes.Length);

                var read = list.GetProperties();

                Assert.Equal(new[] { "A", "B" }, read.Select(p => p.Name).ToArray());
                Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, (byte[])read[0].Value);
                Assert.Equal(0x1A2B3C4Du, read[1].Value);
            }
        }
    }
}

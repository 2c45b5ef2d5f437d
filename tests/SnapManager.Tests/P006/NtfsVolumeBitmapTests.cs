using System.Linq;
using SnapDrive.HostUtilities;
using Xunit;

namespace SnapManager.Tests.P006
{
    public class NtfsVolumeBitmapTests
    {
        // Space reclamation gives back only the clusters the volume bitmap shows free (clear bits), from
        // the requested cluster on.
        [Fact]
        public void FreeRangesAreTheClearBitsFromTheStartingCluster()
        {
            // clusters 100-107 free, 108-115 used, 116-119 free and 120-123 used (0xF0: low bits clear)
            var bitmap = new NtfsVolumeBitmap(100, 24, new byte[] { 0x00, 0xFF, 0xF0 }, false);

            var ranges = bitmap.GetFreeClusterRangesFrom(102);

            Assert.Equal(new[] { "102+6", "116+4" }, ranges.Select(r => r.Start + "+" + r.Length).ToArray());
        }
    }
}

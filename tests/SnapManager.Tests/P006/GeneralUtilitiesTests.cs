using System.Globalization;
using System.Threading;
using SnapDrive.HostUtilities;
using Xunit;

namespace SnapManager.Tests.P006
{
    public class GeneralUtilitiesTests
    {
        // New-SdDisk -Size 1.5g on a host whose locale writes decimals with a comma: the size must be 1.5 GiB.
        [Fact]
        public void SizeWithADecimalPointIsReadTheSameInACommaLocale()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(3L << 29, GeneralUtilities.ParseDataSize("1.5g", 0));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}

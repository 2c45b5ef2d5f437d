using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using Xunit;

namespace SnapManager.Tests.P006
{
    public class CifsShareUtilsTests
    {
        // The folder under a share whose name holds a space is what follows \\server\share.
        [Fact]
        public void DirectoryUnderAShareNameWithASpaceIsCutAfterTheShare()
        {
            Assert.Equal(@"\a\b", CifsShareUtils.GetDirectoryPath(@"\\srv\my share\a\b"));
        }
    }
}

using System;
using System.IO;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure;
using Xunit;

namespace SnapManager.Tests.P006
{
    public class CommonUtilityExtensionsTests
    {
        // A folder restore whose folder is missing in the snapshot copies nothing: the message must say so.
        [Fact]
        public void CopyOfAMissingFolderIsReportedInTheMessage()
        {
            string root = Path.Combine(Path.GetTempPath(), "p006-copy-" + Guid.NewGuid().ToString("N"));
            var message = new SDMessage();

            CommonUtilityExtensions.DirectoryCopy(Path.Combine(root, "missing"), Path.Combine(root, "restored"), message, 1, 0);

            Assert.NotEqual(0, message.SDError);
        }
    }
}

/*
 * Checks that a file-level restore request's ToString puts the path, braces intact, before the
 * snapshot name in the command text.
 */
using SMCoreContracts;
using Xunit;

namespace SnapManager.Tests.P009
{
    public class RestoreSnapshotRequestTests
    {
        [Fact]
        public void AFileLevelRestoreNamesAPathWithBraces()
        {
            var request = new RestoreSnapshotRequest("vol1", "snap1", "svm1", @"D:\{6F9619FF-8B86-D011-B42D-00C04FC964FF}\db");

            Assert.Equal(@" -Path D:\{6F9619FF-8B86-D011-B42D-00C04FC964FF}\db -Snapshot snap1", request.ToString());
        }
    }
}

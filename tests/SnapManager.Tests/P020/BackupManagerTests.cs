/*
 * Checks that a snapshot create request with an empty storage resource list gets a nonzero error
 * code in its response message instead of throwing.
 */
using SMCoreContracts;
using SnapDrive.Pelnetia.Core;
using Xunit;

namespace SnapManager.Tests.P020
{
    public class BackupManagerTests
    {
        [Fact]
        public void RequestListingNoResourcesIsAnsweredWithAnError()
        {
            var request = new SDSnapshotCreateRequest(new SnapshotCreateParams { SnapshotName = "nightly", StorageResources = new SDStorageResource[0] });

            SDSnapshotCreateResponse response = BackupManager.Backup(request);

            Assert.NotEqual(0, response.Message.SDError);
        }
    }
}

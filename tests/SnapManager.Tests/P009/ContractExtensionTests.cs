/*
 * Checks helpers on SMCoreContracts types: how exceptions become result messages and whether those
 * results are valid, which storage resources and snapshot locators are accepted, and how snapshot
 * locators compare. It also covers how restore scopes are split, how a request's job id is read,
 * and whether a Partition survives a DataContractSerializer round trip. Each test builds its
 * objects in memory, and none calls a service.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using SMCoreContracts;
using Xunit;

namespace SnapManager.Tests.P009
{
    public class ContractExtensionTests
    {
        [Fact]
        public void AStorageFailureReachesTheResponseAsAnInvalidResult()
        {
            var response = new GetLunAttributeResponse();
            // A new response already carries a valid result, so the later false comes from the
            // assignment alone.
            Assert.True(response.Result.IsSDResultValid());

            // The exception is assigned as the result message; given no code of its own, its
            // SDError reads -1, as asserted below.
            response.Result = new PelnetiaException("LUN not found");

            Assert.False(response.Result.IsSDResultValid());
            Assert.Equal(-1, response.Result.SDError);
            Assert.Contains("LUN not found", response.Result.Message);
        }

        [Fact]
        public void AnExceptionKeepsItsOwnErrorCodeInTheMessage()
        {
            // With a code given (113 here) the message keeps it, and the second text appears in
            // Message.
            SDMessage message = new PelnetiaException("busy", "retry later", 113);

            Assert.Equal(113, message.SDError);
            Assert.Contains("retry later", message.Message);
        }

        [Fact]
        public void OnlyFilesDirectoriesSharesAndFileSystemsCanBeRestored()
        {
            var file = new SDStorageResource { ResourceName = "/vol/v1/f", ResourceType = ResourceType.SDStorageFile };
            var volume = new SDStorageResource { ResourceName = "/vol/v1", ResourceType = ResourceType.SDStorageVolume };
            // This has the same type as file but no ResourceName, so the missing name alone makes
            // it invalid; the volume is refused by its type.
            var unnamed = new SDStorageResource { ResourceType = ResourceType.SDStorageFile };

            Assert.True(file.IsValidForRestore());
            Assert.False(volume.IsValidForRestore());
            Assert.False(unnamed.IsValidForRestore());
        }

        [Fact]
        public void ASnapshotWithoutAccessPointNeedsStorageSystemAndVolume()
        {
            // With no AccessPoint set, a storage system and snapshot name are not enough; adding
            // the volume name makes the locator valid.
            var locator = new SnapshotLocator { SnapshotName = "daily", StorageSystemName = "svm1" };
            Assert.False(locator.IsSnapLocatorValid());

            locator.StorageVolumeName = "vol1";
            Assert.True(locator.IsSnapLocatorValid());
        }

        [Fact]
        public void SnapshotsOnDifferentStorageSystemsAreNotEqual()
        {
            var accessPoint = new SDStorageResource { ResourceName = "/vol/vol1", ResourceType = ResourceType.SDStorageVolume };
            var first = new SnapshotLocator { SnapshotName = "daily", AccessPoint = accessPoint, StorageSystemName = "svm1", StorageVolumeName = "vol1" };
            var same = new SnapshotLocator { SnapshotName = "daily", AccessPoint = accessPoint, StorageSystemName = "svm1", StorageVolumeName = "vol1" };
            // All three share one AccessPoint object and the same names except StorageSystemName,
            // so only svm2 tells other apart.
            var other = new SnapshotLocator { SnapshotName = "daily", AccessPoint = accessPoint, StorageSystemName = "svm2", StorageVolumeName = "vol1" };

            Assert.True(first.Equals(same));
            Assert.False(first.Equals(other));
        }

        [Fact]
        public void RestoreScopesSplitIntoFileLevelAndFullRestores()
        {
            var context = new SmRestoreContext
            {
                RestoreScopes = new List<SmRestoreScope>
                {
                    new SmRestoreScope { RestoreMode = SmRestoreMode.FLR },
                    new SmRestoreScope { RestoreMode = SmRestoreMode.LCSR },
                    new SmRestoreScope { RestoreMode = SmRestoreMode.VBSR },
                }
            };

            // Each group holds exactly one scope, so one of the three scopes falls in neither.
            Assert.Single(context.GetPartialRestorables());
            Assert.Single(context.GetFullRestorables());
            // An empty scope list gives null, not an empty collection.
            Assert.Null(new SmRestoreContext { RestoreScopes = new List<SmRestoreScope>() }.GetFullRestorables());
        }

        [Fact]
        public void ARequestWithoutJobHasJobIdMinusOne()
        {
            // A null Job gives -1 instead of failing; with a job, its Id is returned.
            Assert.Equal(-1, new GetLunAttributeRequest { Job = null }.GetJobId());
            Assert.Equal(42, new GetLunAttributeRequest { Job = new SmJob { Id = 42 } }.GetJobId());
        }

        [Fact]
        public void APartitionArrivesWithItsValuesAfterTheWire()
        {
            var partition = new Partition { DiskId = "disk-1", PartitionNumber = 2, DriveLetter = 'E', AccessPaths = new List<string> { @"E:\" }, Size = 1073741824 };
            var serializer = new DataContractSerializer(typeof(Partition));
            var stream = new MemoryStream();
            serializer.WriteObject(stream, partition);
            stream.Position = 0;

            // The object is written to a memory stream and read back from its start, as it would
            // be after travelling over the wire.
            var received = (Partition)serializer.ReadObject(stream);

            Assert.Equal("disk-1", received.DiskId);
            Assert.Equal(2u, received.PartitionNumber);
            Assert.Equal('E', received.DriveLetter);
            Assert.Equal(new[] { @"E:\" }, received.AccessPaths);
            Assert.Equal(1073741824ul, received.Size);
        }
    }
}
